using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	// The global coroutine runner. Lives on its own DontDestroyOnLoad object, created on first use,
	// and steps every running CoroutineClass once per frame (in its Update).
	public class scCoroutine : scAutoSingleton<scCoroutine>
	{
		protected override bool KeepAcrossScenes
		{
			get { return true; }
		}

		readonly List<CoroutineClass> running = new List<CoroutineClass>();
		readonly List<CoroutineClass> stepping = new List<CoroutineClass>();

		// Starts e: runs its first step now and returns the handle.
		public CoroutineClass Begin(IEnumerator e)
		{
			var existing = e as CoroutineClass;
			if (existing != null)
				return existing;
			var cc = new CoroutineClass(e);
			return Run(cc);
		}

		internal CoroutineClass Run(CoroutineClass cc)
		{
			cc.Step();
			if (cc.br)
				running.Add(cc);
			return cc;
		}

		public void StopRecusively(CoroutineClass cc)
		{
			if (cc != null)
				cc.StopRecursively();
		}

		void Update()
		{
			int frame = Time.frameCount;
			stepping.Clear();
			stepping.AddRange(running);
			foreach (var cc in stepping)
			{
				if (cc.br && cc.lastStepFrame != frame)
					cc.Step();
			}
			stepping.Clear();
			running.RemoveAll(c => !c.br);
		}

		protected override void OnDestroy()
		{
			foreach (var cc in running.ToArray())
				cc.Stop();
			running.Clear();
			base.OnDestroy();
		}
	}
}
