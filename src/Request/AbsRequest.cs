using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;

namespace Request
{
	/// One server request. The subclass's constructor calls RunGet/RunPost, which starts at once one coroutine:
	/// PreProcess -> MyServer.Get/Post(APIname, params) -> wait for the answer -> AfterProcess. Waiter is that coroutine.
	public abstract class AbsRequest
	{
		private CoroutineClass waiter;
		protected Dictionary<string, object> parameters;   // what is sent; PreProcess may still fill in a value
		private bool isPost;

		protected AbsRequest()
		{
		}

		public abstract string APIname { get; }

		protected abstract scAbsRestAPIserver MyServer { get; }

		/// Completes only after AfterProcess. A request that never ran (e.g. CloudSave without cloud) gets a finished handle.
		public CoroutineClass Waiter
		{
			get
			{
				if (waiter == null)
					waiter = nothing().VPlay();
				return waiter;
			}
		}

		protected virtual IEnumerator PreProcess()
		{
			yield break;
		}

		protected abstract IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a);

		protected void RunGet(params Util.Struct<string, object>[] kv)
		{
			run(false, toDictionary(kv));
		}

		protected void RunPost(params Util.Struct<string, object>[] kv)
		{
			run(true, toDictionary(kv));
		}

		protected void RunPost(Dictionary<string, object> kv)
		{
			run(true, kv != null ? new Dictionary<string, object>(kv) : new Dictionary<string, object>());
		}

		private static Dictionary<string, object> toDictionary(Util.Struct<string, object>[] kv)
		{
			var dict = new Dictionary<string, object>();
			if (kv != null)
			{
				foreach (var p in kv)
					dict[p.v1] = p.v2;
			}
			return dict;
		}

		private void run(bool post, Dictionary<string, object> kv)
		{
			isPost = post;
			parameters = kv;
			waiter = process().VPlay();
		}

		private IEnumerator process()
		{
			yield return PreProcess();

			scAbsRestAPIserver server = MyServer;
			scAbsRestAPIserver.Action action = isPost ? server.Post(APIname, parameters) : server.Get(APIname, parameters);
			if (action == null)
			{
				Debug.LogWarning("Request " + APIname + ": the request could not be sent");
				yield break;
			}

			yield return action.Waiter;

			Dictionary<string, object> recv = action.DictionaryResult ?? new Dictionary<string, object>();
			yield return AfterProcess(action.Result, recv, action);
		}

		private static IEnumerator nothing()
		{
			yield break;
		}
	}
}
