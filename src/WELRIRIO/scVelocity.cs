using UnityEngine;

namespace WELRIRIO
{
	// Moves the transform's localPosition by velocity every frame; accel changes the velocity.
	// IgnorePause is kept for the callers (nothing pauses play, see scPause).
	public class scVelocity : MonoBehaviour
	{
		public Vector3 velocity;
		public Vector3 accel;
		public bool IgnorePause;
		public float SpeedLimit;   // 0 or less: no limit

		public void ResetTo0()
		{
			velocity = Vector3.zero;
			accel = Vector3.zero;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			velocity += accel * dt;
			if (SpeedLimit > 0f && velocity.magnitude > SpeedLimit)
				velocity = velocity.normalized * SpeedLimit;
			transform.localPosition += velocity * dt;
		}
	}
}
