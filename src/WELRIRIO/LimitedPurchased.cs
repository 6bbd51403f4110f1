/*
 * Counts purchases per string key in secure int wrappers, saved as a JSON object. BuyCount returns
 * 0 for unknown keys. AddPurchase and RemovePurchase store that count plus or minus one, so
 * removing from an unknown key stores -1.
 */
using HDModel;
using System;
using System.Collections.Generic;

namespace WELRIRIO
{
	public class LimitedPurchased : Save_SerializeObject
	{
		private Dictionary<string, SecValueInt32> PurchasedDetail = new Dictionary<string, SecValueInt32>();

		public LimitedPurchased()
		{

		}

		public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
		{
			PurchasedDetail.Clear();
			// A malformed payload keeps only the entries read before the error, and the load still
			// returns true.
			try
			{
				var dic = ANMiniJSON.Json.Deserialize(o.ToString()) as Dictionary<string, object>;

				foreach (var one in dic)
				{
					PurchasedDetail.Add(one.Key, SecValueInt32.Single(one.Value.ToInt(0)));
				}

			}
			catch (Exception ex) { }
			return true;
		}

		public override string Serialize()
		{
			return ANMiniJSON.Json.Serialize(PurchasedDetail);
		}

		public void AddPurchase(string key)
		{
			var current = this.BuyCount(key);

			++current;

			this.PurchasedDetail.ReplaceAtSurpress(key, SecValueInt32.Single(current));
		}

		public void RemovePurchase(string key)
		{
			var current = BuyCount(key);

			--current;

			this.PurchasedDetail.ReplaceAtSurpress(key, SecValueInt32.Single(current));
		}

		public int BuyCount(string key)
		{
			return PurchasedDetail.GetValue(key, SecValueInt32.Single(0)).Value;
		}
	}
}
