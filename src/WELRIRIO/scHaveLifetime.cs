using UnityEngine;

namespace WELRIRIO
{
	// Destroys its GameObject after `lifetime` seconds of game time (counted while active).
	public class scHaveLifetime : MonoBehaviour
	{
		public float lifetime = 2f;

		float age;

		void Update()
		{
			age += Time.deltaTime;
			if (age >= lifetime)
				Destroy(gameObject);
		}
	}
}
