using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	public enum AxisImportantMove
	{
		Always2D,   // move x and y only, keep the object's own z
	}

	// Tweens objects over game time. The int "lerp" is the easing power: 1 is linear, higher powers
	// start faster and slow down towards the end (ease-out: 1 - (1 - t)^power).
	public class scMover : scAutoSingleton<scMover>
	{
		public class Mover
		{
			internal GameObject go;
			internal bool local;
			internal Vector3 from;
			internal Vector3 toPoint;
			internal GameObject toObject;
			internal bool keepZ;
			internal float time;
			internal int power;
			internal float elapsed;
			internal bool running = true;
			Util.DelegateVoid0Param finish;

			public bool NotYet
			{
				get { return running; }
			}

			// Ends the move where it is; the finish function runs only if callFinish is true.
			public void Stop(bool callFinish)
			{
				if (!running)
					return;
				running = false;
				if (callFinish)
					CallFinish();
			}

			public Mover SetFinishFunction(Util.DelegateVoid0Param f)
			{
				finish = f;
				return this;
			}

			internal void CallFinish()
			{
				var f = finish;
				finish = null;
				if (f == null)
					return;
				try
				{
					f();
				}
				catch (Exception e)
				{
					Debug.LogError("scMover finish function threw: " + e);
				}
			}

			internal Vector3 Target()
			{
				if (toObject != null)
					return toObject.transform.position;
				return toPoint;
			}

			// advances the move; returns true when it has arrived
			internal bool Advance(float dt)
			{
				if (go == null || (toObject == null && !ReferenceEquals(toObject, null)))
				{
					running = false;
					return false;
				}
				elapsed += dt;
				float t = time <= 0f ? 1f : elapsed / time;
				if (t > 1f) t = 1f;
				float k = Util.Ease(t, power);
				Vector3 target = Target();
				Vector3 p = from + (target - from) * k;
				if (local)
				{
					go.transform.localPosition = p;
				}
				else
				{
					if (keepZ)
						p.z = go.transform.position.z;
					go.transform.position = p;
				}
				return t >= 1f;
			}
		}

		readonly List<Mover> movers = new List<Mover>();

		public Mover MoveToTargetLocal(GameObject go, Vector3 localTarget, float time, int lerp, bool b = false)
		{
			var m = new Mover { go = go, local = true, from = go.transform.localPosition, toPoint = localTarget, time = time, power = lerp };
			movers.Add(m);
			return m;
		}

		public Mover MoveToTarget(GameObject go, GameObject target, float time, int lerp, bool b = false)
		{
			var m = new Mover { go = go, from = go.transform.position, toObject = target, time = time, power = lerp };
			movers.Add(m);
			return m;
		}

		public Mover MoveToTarget(GameObject go, GameObject target, float time, AxisImportantMove axis, bool b = false)
		{
			var m = new Mover { go = go, from = go.transform.position, toObject = target, time = time, power = RefTable.StubValues.PuzzleBlockLerp, keepZ = axis == AxisImportantMove.Always2D };
			movers.Add(m);
			return m;
		}

		// Stops every move of go (no finish functions).
		public void StopAndCancelAllReserved(GameObject go)
		{
			foreach (var m in movers.ToArray())
			{
				if (ReferenceEquals(m.go, go))
					m.Stop(false);
			}
			movers.RemoveAll(m => !m.running);
		}

		void Update()
		{
			if (movers.Count == 0)
				return;
			float dt = Time.deltaTime;
			foreach (var m in movers.ToArray())
			{
				if (!m.running)
					continue;
				if (m.Advance(dt))
				{
					m.running = false;
					m.CallFinish();
				}
			}
			movers.RemoveAll(m => !m.running);
		}
	}
}
