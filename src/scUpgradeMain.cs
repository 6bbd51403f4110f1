/*
 * Panel listing 16 food upgrade rows. Open shows it, registers Close on the back-button stack and
 * runs Init. Init trims or fills the grid to exactly 16 rows and assigns doubling block numbers
 * starting at 4. RefreshAll redraws every row, for example after a purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using WELRIRIO;
using HDModel;

public class scUpgradeMain : scEventRecverSingleton<scUpgradeMain>
{
    public GameObject Content;
    [SerializeField]
    UIScrollView scrollView;
    [SerializeField]
    UIGrid grid;
    [SerializeField]
    Transform DeletedChildrens;
    public bool IsShowing
    {
        get
        {
            return Content.activeSelf;
        }
    }

    public void Open()
    {
        // Acts only when hidden, so repeated calls never push a second back action.
        if (Content.activeSelf == false)
        {
            Content.SetActiveSmart(true);
            scBackButtonStack.Instance.PushBackbuttonAction(this, ()=>Close());
            Init();
        }
    }
    public void Close()
    {
        Content.SetActive(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    public void RefreshAll()
    {
        grid.transform.ToList().VConvert((v) => v.GetComponent<scUpgradeItem>()).VFilter((v) => v != null ).
        VRunEach((v) => v.Refresh());
    }

    public void Init()
    {
        int count = 16;
        while(grid.transform.childCount > count)
        {
            Transform old = grid.GetChild(0);
            // Extras are reparented before destruction because destroying is deferred. Without
            // that, childCount would not drop and the loop would never end.
            old.parent = DeletedChildrens;
        }
        NGUITools.DestroyChildren(DeletedChildrens);
        while(grid.transform.childCount < count)
        {
            scPrefabs.CreateChild(grid, scPrefabs.Instance.PrefabUpgradeSingleItem);
        }

        List<scUpgradeItem> items = grid.transform.ToList().VConvert((v) => v.GetComponent<scUpgradeItem>()).VFilter((v) => v != null);
        // Numbers double per row: 4, 8, 16, and so on up to 4·2^15 = 131072 for the 16th; names
        // are zero-padded, e.g. "00000004".
        int number = 4;
        for(int i=0;i<items.Count;i++)
        {
            items[i].Init(number);
            items[i].name = number.ToString("00000000");
            number *= 2;
        }
        
        // The grid is laid out again and the scroll view reset after rows change.
        grid.Reposition();
        scrollView.ResetPosition();
    }

}
