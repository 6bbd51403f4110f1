/*
 * Builds the cat almanac list: every cat row is grouped by its Rating, and each grade gets one
 * header line followed by one line per five cats. Initialize first works out how many grid
 * children that needs. It reuses, trims or creates scAlmanacSingleItem children to reach that
 * count. It then fills them in order and repositions the grid. Open shows the panel, registers
 * Close on the back-button stack and rebuilds the list each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HDModel;
using WELRIRIO;
using static WELRIRIO.RefTable;
using static WELRIRIO.Util;

public class scAlmanacMain : scSingleToneForMB<scAlmanacMain>
{
    public GameObject Content;

    [SerializeField] private UIScrollView scrollView;
    [SerializeField] private UIGrid grid;


    [SerializeField] private Transform DeletedChildrens;


    public void Open()
    {
        Content.SetActiveSmart(true);

        scBackButtonStack.Instance.PushBackbuttonAction(this, Close);
        Initialize();
    }

    public void Close()
    {
        Content.SetActiveSmart(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    void Initialize()
    {
        // Each entry maps a Rating value to the list of that grade's rows; the keys become the
        // grade headers.
        var SortedList = 
            NonMonoSingleton<CatModel>.Instance.FindAll(v => true).VMapDictionary(v => v.Rating.Value);

        int TotalCount = 0;
        // One header line per grade.
        TotalCount += SortedList.Count; //all singleLines

        foreach (var gradeCats in SortedList)
        {
            // Sorting by RefID lets each cat line start at the lowest RefID of its group of five.
            gradeCats.Value.VSort(v => v.RefID.Value);
            // Ceiling division: 12 cats give 12/5 = 2 with remainder 2, so 3 cat lines.
            int count = gradeCats.Value.Count/5;
            if (gradeCats.Value.Count%5 != 0) count++;
            TotalCount += count;
        }

        Transform tgrid = grid.transform;
        // Surplus children are moved out of the grid first, which lowers childCount and ends this
        // loop; they are destroyed together afterwards.
        while (tgrid.childCount > TotalCount)
        {
            var tra = tgrid.GetChild(0);
            tra.parent = DeletedChildrens;
        }

        DeletedChildrens.DestroyChildren();

        while (tgrid.childCount < TotalCount)
        {
            scPrefabs.CreateChild<scAlmanacSingleItem>(tgrid, scPrefabs.Instance.PrefabAlmanacSingleItem);
        }

        // Items are taken in the grid's current child order and filled sequentially, so the loop
        // below must consume exactly TotalCount entries.
        var SortedSingleItems = tgrid.ToList().VConvert(v => v.GetComponent<scAlmanacSingleItem>());

        int count_saveditem = 0;
        foreach (var gradeCats in SortedList)
        {
            scAlmanacSingleItem singleLine = SortedSingleItems[count_saveditem++];
            singleLine.InitializeAsLine(gradeCats.Key);
            
            List<CatDataRow> rows = gradeCats.Value;
            for (int i = 0; i < rows.Count; i += 5)
            {
                scAlmanacSingleItem catLine = SortedSingleItems[count_saveditem++];
                // Each cat line receives the RefID at every fifth position (0, 5, 10, ...) as its
                // start.
                catLine.InitializeAsCat(gradeCats.Key, rows[i].RefID.Value);
            }
        }

        grid.Reposition();
        scrollView.ResetPosition();
    }
}
