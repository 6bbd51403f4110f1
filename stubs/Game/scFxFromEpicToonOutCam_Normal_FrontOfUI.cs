// Stands in for the Epic Toon FX player drawn by an off-screen camera in front of the UI: remembers the effect, draws nothing.
using UnityEngine;

public class scFxFromEpicToonOutCam_Normal_FrontOfUI : MonoBehaviour
{
	public float lifetime = 3f;

	// the effect it plays
	public GameObject Fx { get; private set; }

	float age;

	public void InitOnlyFirstTime(GameObject fx)
	{
		if (Fx != null)
			return;
		Fx = fx;
	}

	void Update()
	{
		age += Time.deltaTime;
		if (age >= lifetime)
			Destroy(gameObject);
	}
}
