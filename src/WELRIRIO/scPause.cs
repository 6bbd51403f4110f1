using UnityEngine;

namespace WELRIRIO
{
	// The game's own pause of play (not the application pause). CWait without IgnorePause and
	// scVelocity without IgnorePause stand still while it is paused.
	public static class scPause
	{
		static bool paused;
		static float pauseBegan;
		static float pausedBefore;

		public static bool IsPlaying
		{
			get { return !paused; }
		}

		public static void Pause()
		{
			if (paused)
				return;
			paused = true;
			pauseBegan = Time.time;
		}

		public static void Resume()
		{
			if (!paused)
				return;
			paused = false;
			pausedBefore += System.Math.Max(0f, Time.time - pauseBegan);
		}

		// Game time spent paused so far (grows while paused).
		public static float PausedTime
		{
			get
			{
				if (paused)
					return pausedBefore + System.Math.Max(0f, Time.time - pauseBegan);
				return pausedBefore;
			}
		}
	}
}
