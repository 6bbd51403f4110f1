using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	// A coroutine run by scCoroutine. It is itself an IEnumerator whose MoveNext is "still running",
	// so `yield return cc` waits for it both here and in an engine coroutine.
	public class CoroutineClass : IEnumerator
	{
		public enum WhenDangledNotAcitve
		{
			Pause,  // the only mode the callers use
		}

		// true while the coroutine is still running
		public bool br;

		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		CoroutineClass waitingFor;
		bool finished;  // ran to its end (not stopped)
		List<Util.DelegateVoidParam<CoroutineClass>> finishFunctions;

		bool dangled;
		MonoBehaviour owner;

		internal int lastStepFrame = -1;

		internal CoroutineClass(IEnumerator routine)
		{
			if (routine != null)
			{
				stack.Push(routine);
				br = true;
			}
			else
			{
				finished = true;
			}
		}

		internal void SetOwner(MonoBehaviour owner, WhenDangledNotAcitve mode)
		{
			this.owner = owner;
			dangled = true;
		}

		public CoroutineClass SetFinishFunction(Util.DelegateVoid0Param f)
		{
			if (f == null)
				return this;
			return SetFinishFunction(c => f());
		}

		public CoroutineClass SetFinishFunction(Util.DelegateVoidParam<CoroutineClass> f)
		{
			if (f == null)
				return this;
			if (finished)
			{
				f(this);
				return this;
			}
			if (!br)
				return this;
			if (finishFunctions == null)
				finishFunctions = new List<Util.DelegateVoidParam<CoroutineClass>>();
			finishFunctions.Add(f);
			return this;
		}

		// Ends the coroutine where it stands; the finish functions are not called.
		public void Stop()
		{
			br = false;
			stack.Clear();
			waitingFor = null;
			finishFunctions = null;
		}

		// Stops this one and, recursively, the coroutines it is waiting for.
		internal void StopRecursively()
		{
			var next = waitingFor;
			Stop();
			if (next != null && next != this)
				next.StopRecursively();
		}

		// One frame's worth of work: runs until the next `yield return null`, a wait, or the end.
		internal void Step()
		{
			lastStepFrame = Time.frameCount;
			if (!br)
				return;

			if (dangled)
			{
				if (owner == null)
				{
					Stop();
					return;
				}
				if (!owner.gameObject.activeInHierarchy)
					return;
			}

			int guard = 0;
			while (br)
			{
				// a loop that never yields null would hang the frame: go on next frame instead
				if (++guard > 100000)
					return;

				if (waitingFor != null)
				{
					if (waitingFor.br)
						return;
					waitingFor = null;
				}

				if (stack.Count == 0)
				{
					Finish();
					return;
				}

				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError("Coroutine stopped by an exception: " + e);
					Stop();
					return;
				}

				if (!br)
					return; // stopped from inside its own step

				if (!more)
				{
					if (stack.Count > 0 && stack.Peek() == top)
						stack.Pop();
					continue;
				}

				object cur = top.Current;
				if (cur == null)
					return;

				CoroutineClass cc = cur as CoroutineClass;
				if (cc != null)
				{
					if (cc != this)
						waitingFor = cc;
					else
						return;
					continue;
				}

				IEnumerator nested = cur as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}

				// anything else (an engine yield instruction, a number): wait one frame
				return;
			}
		}

		void Finish()
		{
			br = false;
			finished = true;
			var fs = finishFunctions;
			finishFunctions = null;
			if (fs == null)
				return;
			foreach (var f in fs)
			{
				try
				{
					f(this);
				}
				catch (Exception e)
				{
					Debug.LogError("Coroutine finish function threw: " + e);
				}
			}
		}

		// IEnumerator: lets an engine coroutine wait on it
		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return br;
		}

		public void Reset()
		{
		}
	}
}
