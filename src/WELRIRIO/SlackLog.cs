/*
 * Tallies counts per category in five dictionaries keyed by enums: store prices used, goods gained
 * from stores and from the source named Adv, and resources gained and spent. It is saved as one
 * line of delimited text rather than JSON. Serialize writes the five tables in a fixed order and
 * DeserializeFrom reads them back by position in that same order, so the two methods must change
 * together.
 */
using static WELRIRIO.Defines;
using System;
using System.Collections.Generic;
using static WELRIRIO.Util;

namespace WELRIRIO
{
    public class SlackLog : Save_SerializeObject
    {

        /// <summary>
        /// Each table maps an enum value to a count; keys are saved as their int values, so
        /// renumbering an enum changes what stored data means.
        /// </summary>
        public Dictionary<StorePriceType, int> UsedInStore = new Dictionary<StorePriceType, int>();
        public Dictionary<StoreGoodsType, int> GainFromStores = new Dictionary<StoreGoodsType, int>();
        public Dictionary<StoreGoodsType, int> GainFromAdv = new Dictionary<StoreGoodsType, int>();
        public Dictionary<ResourceType, int> GainResources = new Dictionary<ResourceType, int>();
        public Dictionary<ResourceType, int> SpentResources = new Dictionary<ResourceType, int>();

        public SlackLog()
        {

        }
        /// <summary>
        /// Empties all five tables; called before parsing so a load replaces the tallies rather
        /// than merging into them.
        /// </summary>
        private void init()
        {
            UsedInStore.Clear();
            GainFromStores.Clear();
            GainResources.Clear();
            SpentResources.Clear();
            GainFromAdv.Clear();
        }

        /// <summary>
        /// Splits o on '|' into sections and reads sections 0 to 4 into UsedInStore,
        /// GainFromStores, GainResources, SpentResources and GainFromAdv; each section splits on
        /// ',' into pairs, and each pair splits on '/' into an int key cast to the enum and an int
        /// count. A section whose split yields null becomes an empty list and adds nothing. On an
        /// exception it returns false but keeps whatever sections were already read.
        /// </summary>
        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            init();
            try
            {
                // Takes element ii of a split pair and converts it to int; used for the count half
                // of each pair.
                var cvf = new Util.DelegateParam<List<string>, int, int>((lo, ii) => lo.GetValue(ii).ToInt());
                // The trailing '|' written by Serialize leaves an extra empty segment at position
                // 5, which is never read.
                var setting = o.SmartSplitString('|');
                //store use
                var vc = setting.GetValue(0).SmartSplitString(',').GetIfNotNullOrElse(v => v, v => new List<string>());
                foreach (var s in vc)
                {
                    var v = s.SmartSplitString('/');
                    UsedInStore.ReplaceAtSurpress((StorePriceType)v.GetValue(0).ToInt(), cvf(v, 1));
                }

                var vc2 = setting.GetValue(1).SmartSplitString(',').GetIfNotNullOrElse(v => v, v => new List<string>());
                foreach (var s in vc2)
                {
                    var v = s.SmartSplitString('/');
                    GainFromStores.ReplaceAtSurpress((StoreGoodsType)v.GetValue(0).ToInt(), cvf(v, 1));
                }

                var vc3 = setting.GetValue(2).SmartSplitString(',').GetIfNotNullOrElse(v => v, v => new List<string>());
                foreach (var s in vc3)
                {
                    var v = s.SmartSplitString('/');
                    GainResources.ReplaceAtSurpress((ResourceType)v.GetValue(0).ToInt(), cvf(v, 1));
                }

                var vc4 = setting.GetValue(3).SmartSplitString(',').GetIfNotNullOrElse(v => v, v => new List<string>());
                foreach (var s in vc4)
                {
                    var v = s.SmartSplitString('/');
                    SpentResources.ReplaceAtSurpress((ResourceType)v.GetValue(0).ToInt(), cvf(v, 1));
                }

                var vc5 = setting.GetValue(4).SmartSplitString(',').GetIfNotNullOrElse(v => v, v => new List<string>());
                foreach (var s in vc5)
                {
                    var v = s.SmartSplitString('/');
                    GainFromAdv.ReplaceAtSurpress((StoreGoodsType)v.GetValue(0).ToInt(), cvf(v, 1));
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes each table as key/value pairs with keys cast to int, pairs joined by ',' and each
        /// table ended by '|'. For example UsedInStore {1:5, 2:3} with the other four empty gives
        /// "1/5,2/3|||||".
        /// </summary>
        public override string Serialize()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The two lambdas differ only in the trailing ',', and the second is the one for the
            // last entry, so no comma comes before the '|'.
            this.UsedInStore.VRunEachWithLast(v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); sb.Append(","); }, v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); });
            sb.Append("|");
            this.GainFromStores.VRunEachWithLast(v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); sb.Append(","); }, v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); });
            sb.Append("|");
            this.GainResources.VRunEachWithLast(v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); sb.Append(","); }, v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); });
            sb.Append("|");
            this.SpentResources.VRunEachWithLast(v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); sb.Append(","); }, v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); });
            sb.Append("|");
            this.GainFromAdv.VRunEachWithLast(v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); sb.Append(","); }, v => { sb.Append((int)v.Key); sb.Append("/"); sb.Append(v.Value); });
            sb.Append("|");
            return sb.ToString();
        }
    }
}
