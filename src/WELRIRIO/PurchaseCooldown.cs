/*
 * Records the last purchase time per integer key, using the login cache's UTC clock, and reports
 * how long remains until the next buy. DeserializeFrom reads each saved value as a timestamp.
 */
using System;
using System.Collections.Generic;

namespace WELRIRIO
{
    public class PurchaseCooldown : Save_SerializeObject
    {
        private Dictionary<int, DateTime> PurchasedDetail = new Dictionary<int, DateTime>();

        public PurchaseCooldown()
        {

        }

        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            PurchasedDetail.Clear();
            try
            {
                var dic = ANMiniJSON.Json.Deserialize(o.ToString()) as Dictionary<string, object>;

                foreach (var one in dic)
                {
                    PurchasedDetail.Add(one.Key.ToInt(0), Util.DateTimeFromTimestamp(one.Value.ToString()));
                }

            }
            catch (Exception ex) { }
            return true;
        }

        public override string Serialize()
        {
            return ANMiniJSON.Json.Serialize(PurchasedDetail);
        }

        public System.TimeSpan LeftCooldown(int key, System.TimeSpan cool)
        {
            // A key never bought counts as bought 1000 days ago. A cooldown shorter than that has
            // therefore already passed: with an hour's cooldown the result is about -999 days and
            // CanBuy is true.
            var getval = PurchasedDetail.GetValue(key, SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC - System.TimeSpan.FromDays(1000));
            return getval + cool - SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;

        }

        public bool CanBuy(int key, System.TimeSpan cool)
        {
            // A remaining time of exactly zero counts as ready.
            return LeftCooldown(key, cool).TotalMilliseconds <= 0;
        }

        public void BuyNow(int key)
        {
            var current = SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;

            PurchasedDetail.ReplaceAtSurpress(key, current);
        }
    }
}
