using System.Collections;
using UnityEngine;

namespace WELRIRIO
{
	// A timer in game time (Time.time), started at construction. IgnorePause is kept for the callers:
	// nothing pauses play (see scPause), so it changes nothing.
	public class CWait
	{
		float sec;
		float startTime;

		public bool IgnorePause { get; set; }

		public CWait() : this(0f)
		{
		}

		public CWait(float sec)
		{
			Reset(sec);
		}

		public void Reset(float sec)
		{
			this.sec = sec;
			startTime = Time.time;
		}

		public float Elapsed
		{
			get
			{
				float e = Time.time - startTime;
				return e < 0f ? 0f : e;
			}
		}

		public bool NotYet
		{
			get { return Elapsed < sec; }
		}

		public float FlowedRatio
		{
			get
			{
				if (sec <= 0f)
					return 1f;
				float r = Elapsed / sec;
				return r < 0f ? 0f : (r > 1f ? 1f : r);
			}
		}

		public static IEnumerator ForSeconds(float sec)
		{
			var w = new CWait(sec);
			while (w.NotYet)
				yield return null;
		}

		public static IEnumerator ForSeconds_IgnorePause(float sec)
		{
			return ForSeconds(sec);
		}
	}
}
