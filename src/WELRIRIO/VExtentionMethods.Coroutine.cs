using System.Collections;
using UnityEngine;

namespace WELRIRIO
{
	// The coroutine part of the maker's extension methods.
	public static partial class VExtentionMethods
	{
		// Starts the coroutine on the global runner (first step now) and returns its handle.
		public static CoroutineClass VPlay(this IEnumerator e)
		{
			return scCoroutine.Instance.Begin(e);
		}

		// Like VPlay, bound to owner: paused (or stopped) while owner is inactive, stopped once owner is destroyed.
		public static CoroutineClass VPlayDangled(this IEnumerator e, MonoBehaviour owner, CoroutineClass.WhenDangledNotAcitve mode)
		{
			var cc = new CoroutineClass(e);
			cc.SetOwner(owner, mode);
			return scCoroutine.Instance.Run(cc);
		}

		public static void StopIfNotNull(this CoroutineClass cc)
		{
			if (cc != null)
				cc.Stop();
		}
	}
}
