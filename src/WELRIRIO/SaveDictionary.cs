/*
 * A generic dictionary saved as a JSON object; on load, each key and value passes through
 * Util.Convert to T and T1.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WELRIRIO
{
	public class SaveDictionary<T, T1> : Save_SerializeObject
	{
		public Dictionary<T, T1> Dic;

		public SaveDictionary()
		{
			Dic = new Dictionary<T, T1>();
		}
		
		public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
		{
			Dic.Clear();
			// Parsing happens before the try; a non-object result makes the loop throw inside it,
			// which returns false and keeps the entries added so far.
			var dic = ANMiniJSON.Json.Deserialize(o.ToString()) as Dictionary<string, object>;

			try
			{
				foreach (var one in dic)
				{
					Dic.Add(Util.Convert<T>(one.Key), Util.Convert<T1>(one.Value));
				}
			}
			catch (Exception ex) { return false; }
			return true;
		}

		public override string Serialize()
		{
			return ANMiniJSON.Json.Serialize(Dic);
		}
	}
}
