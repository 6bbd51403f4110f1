using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	// Runs callbacks later: after a delay in game time, or once a condition holds (polled each frame).
	// Created on first use in the current scene, so pending calls end with the scene.
	public class scDelayedInvoker : scAutoSingleton<scDelayedInvoker>
	{
		class Entry
		{
			public float due;
			public Util.DelegateParam<bool> condition;
			public Util.DelegateVoid0Param action;
		}

		readonly List<Entry> entries = new List<Entry>();

		public void Register<T>(float delay, Util.DelegateParam<T> f)
		{
			if (f == null)
				return;
			Register(delay, () => { f(); });
		}

		public void Register(float delay, Util.DelegateVoid0Param f)
		{
			if (f == null)
				return;
			entries.Add(new Entry { due = Time.time + delay, action = f });
		}

		public void Register(Util.DelegateParam<bool> condition, Util.DelegateVoid0Param f)
		{
			if (f == null || condition == null)
				return;
			entries.Add(new Entry { condition = condition, action = f });
		}

		void Update()
		{
			if (entries.Count == 0)
				return;
			float now = Time.time;
			foreach (var e in entries.ToArray())
			{
				bool ready;
				try
				{
					ready = e.condition != null ? e.condition() : now >= e.due;
				}
				catch (Exception ex)
				{
					Debug.LogError("scDelayedInvoker condition threw: " + ex);
					entries.Remove(e);
					continue;
				}
				if (!ready)
					continue;
				entries.Remove(e);
				try
				{
					e.action();
				}
				catch (Exception ex)
				{
					Debug.LogError("scDelayedInvoker callback threw: " + ex);
				}
			}
		}
	}
}
