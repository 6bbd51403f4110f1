/*
 * Holds a rank and a ratio per RankingType in two parallel lists indexed by the enum's integer
 * value. SetRanking writes both lists at the same index. Serialize joins each list with commas and
 * the two lists with a slash, e.g. "3,12/0.1,0.4", and DeserializeFrom reads that shape back.
 * IsSame compares ranks exactly and ratios with Mathf.Approximately. Clone copies both lists into
 * a new instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WELRIRIO
{
    public class RankingData : Save_SerializeObject
    {
        private List<int> Ranking; //Rank 등수
        private List<float> Ratio; //누적된 비율

        public RankingData()
        {
            init();
        }

        public bool IsSame(RankingData rd)
        {
            // Lists of different lengths are unequal even when their shared prefix matches.
            if (rd.Ranking.Count != this.Ranking.Count)
                return false;
            if (rd.Ratio.Count != this.Ratio.Count)
                return false;
            for (int i = 0; i < this.Ranking.Count; i++)
            {
                if (this.Ranking[i] != rd.Ranking[i])
                    return false;
            }
            for (int i = 0; i < this.Ratio.Count; i++)
            {
                if (!UnityEngine.Mathf.Approximately(this.Ratio[i], rd.Ratio[i]))
                    return false;
            }

            return true;
        }

        public RankingData Clone()
        {
            var nd = new RankingData();
            this.Ranking.CloneTo(nd.Ranking);
            this.Ratio.CloneTo(nd.Ratio);
            return nd;
        }

        public int GetRanking(Defines.RankingType rt)
        {
            return Ranking.GetValue((int)rt);
        }

        public float GetRankingRatio(Defines.RankingType rt)
        {
            return Ratio.GetValue((int)rt);
        }

        public void SetRanking(Defines.RankingType rt, int rank, float ratio)
        {
            Ranking.ReplaceAtSurpress((int)rt, rank);
            Ratio.ReplaceAtSurpress((int)rt, ratio);
        }

        public override string Serialize()
        {
            return Util.MergeListToString(Ranking, ",") + "/" + Util.MergeListToString(Ratio, ",");
        }

        private void init()
        {
            Ranking = new List<int>();
            Ratio = new List<float>();
        }

        public string Trace()
        {
            var bd = new System.Text.StringBuilder();
            for (int i=0; i<Ranking.Count; i++)
            {
                // Each line names the enum value for index i; an index with no matching enum
                // member prints as its number.
                bd.AppendLine("" + (Defines.RankingType)i + " : rank=" + Ranking.GetValue(i) + " ratio = " + Ratio.GetValue(i));
            }
            return bd.ToString();
        }

        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            try
            {
                Ranking.Clear();
                Ratio.Clear();
                var splited = o.SmartSplitString('/');
                var ranking = splited.GetValue(0);
                var ratio = splited.GetValue(1);
                // An empty part leaves its list empty, so "/0.5" loads no ranks and one ratio.
                if (!ranking.IsNullOrEmptyStr())
                {
                    var rar = ranking.Split(',');
                    foreach (var el in rar)
                    {
                        Ranking.Add(el.ToInt(0));
                    }
                }
                if (!ratio.IsNullOrEmptyStr())
                {
                    var ror = ratio.Split(',');
                    foreach (var el in ror)
                    {
                        Ratio.Add(el.ToFloat(0));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // init swaps in new empty lists, so a failed load keeps no half-parsed values.
                init();
                return false;
            }
        }
    }
}
