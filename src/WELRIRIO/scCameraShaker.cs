using UnityEngine;

namespace WELRIRIO
{
	// Shakes its own transform (the camera it sits on) back and forth around its rest position.
	public class scCameraShaker : scAutoSingleton<scCameraShaker>
	{
		Vector3 rest;
		Vector2 dir;
		float power;
		float left;
		float term;
		float termLeft;
		float sign = 1f;
		bool shaking;

		// Moves ±dir*power, flipping every `term` seconds, for `time` seconds.
		public void Shake(Vector2 dir, float power, float time, float term)
		{
			if (!shaking)
				rest = transform.localPosition;
			this.dir = dir.magnitude > 0f ? dir.normalized : new Vector2(0f, 1f);
			this.power = power;
			left = time;
			this.term = term;
			termLeft = 0f;
			shaking = true;
		}

		public void ShakeVertical(float power, float time, float term)
		{
			Shake(new Vector2(0f, 1f), power, time, term);
		}

		public void Stop()
		{
			if (!shaking)
				return;
			shaking = false;
			transform.localPosition = rest;
		}

		void Update()
		{
			if (!shaking)
				return;
			left -= Time.deltaTime;
			if (left <= 0f)
			{
				Stop();
				return;
			}
			termLeft -= Time.deltaTime;
			if (termLeft > 0f)
				return;
			termLeft = term;
			sign = -sign;
			Vector3 offset = new Vector3(dir.x, dir.y, 0f) * (power * sign);
			transform.localPosition = rest + offset;
		}
	}
}
