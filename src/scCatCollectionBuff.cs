/*
 * Computes a collection bonus from the cat table. Rows are grouped by Rating, each group is sorted
 * by RefID, and each group is cut into lines of five. Each line whose cats are all owned adds
 * CatLineFullCollectBuffAmount. The value is computed on Start and changes only when Recalculate
 * is called again.
 */
using UnityEngine;
using System.Collections.Generic;

using WELRIRIO;
using HDModel;



public class scCatCollectionBuff : scSingleToneForMB<scCatCollectionBuff>
{
    public decimal TotalBuffPercentage = 0;
    [SerializeField]
    int TotalBuffPercentage_Debug = 0;

    public void Recalculate()
    {
        // Takes every row and keys the groups by rating, so each rating is its own set of lines.
        Dictionary<int, List<RefTable.CatDataRow>> Total =
            NonMonoSingleton<RefTable.CatModel>.Instance.FindAll(
                v => true
            ).VMapDictionary(v => v.Rating.Value);
        foreach (KeyValuePair<int, List<RefTable.CatDataRow>> cls in Total)
        {
            // Sorting by RefID fixes which cats share a line. Without it, lines would depend on
            // table order.
            cls.Value.VSort(v => v.RefID.Value);
        }

        TotalBuffPercentage = 0;
        TotalBuffPercentage_Debug = 0;
        foreach (KeyValuePair<int, List<RefTable.CatDataRow>> cls in Total)
        {
            // For example, 12 cats in one rating form lines at indexes 0–4, 5–9 and 10–11.
            for(int a=0;a<cls.Value.Count;a+=5)
            {
                bool lineFullCollected = true;
                for(int b=0;b<5;++b)
                {
                    RefTable.CatDataRow rcat = cls.Value.GetValue(a + b);
                    // A null row is skipped rather than failing the line, so a short last line
                    // counts as complete when every cat in it is owned.
                    if (rcat == null)
                        continue;
                    CatInfo obj =
                        StatusHolder<SaveData>.Instance.TotalCats.Find(v =>
                            v.RefID == rcat.RefID.Value);
                    if (obj == null)
                    {
                        lineFullCollected = false;
                        break;
                    }
                }

                if(lineFullCollected)
                {
                    TotalBuffPercentage += RefTable.StubValues.CatLineFullCollectBuffAmount;
                }

            }
        }

        // Whole-number copy, visible in the inspector, of the decimal total.
        TotalBuffPercentage_Debug = (int)TotalBuffPercentage;
    }

    private void Start()
    {
        Recalculate();
    }
}
