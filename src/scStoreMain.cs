/*
 * Shows a store panel listing every StoreModel row. Open shows the panel once, registers the back
 * button and builds the list; Refresh rebuilds it. Initialize resizes the grid's children to the
 * row count, binds row i to child i and resets the layout. It shows the remove-banner object only
 * while banner ads are not disabled.
 */
using System.Collections.Generic;

using static WELRIRIO.RefTable;
using UnityEngine;
using Defines = WELRIRIO.Defines;
using Util = WELRIRIO.Util;
using WELRIRIO;

public class scStoreMain : scSingleToneForMB<scStoreMain> {
    public GameObject Content;

    [SerializeField]
    UIScrollView scrollView;
    [SerializeField]
    UIGrid grid;
    [SerializeField]
    Transform DeletedChildrens;
    [SerializeField]
    GameObject RemoveBannerWhenPurchase;

    public bool IsOpen
    {
        get
        {
            return Content.activeSelf;
        }
    }
    
    public void Refresh()
    {
        this.Initialize();
    }

    public void Open()
    {
        // The guard stops a second Open from pushing another back-button entry.
        if (!Content.activeSelf)
        {
            this.Content.SetActiveSmart(true);
            scBackButtonStack.Instance.PushBackbuttonAction(this, Close);
            Initialize();
        }
    }
    public void Close()
    {
        Content.SetActive(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    public void Initialize()
    {
        // The predicate accepts every row.
        var items = StoreModel.Instance.FindAll(v =>
        {
            return true;
        });

        List<Transform> currentItems = grid.transform.ToList();
        int len = items.Count;

        // Rows are reparented before destroying because Unity's Destroy is deferred, so childCount
        // must drop here for the loop to end.
        while (grid.transform.childCount > len)
        {
            var child = grid.GetChild(0);
            child.parent = DeletedChildrens;
        }
        NGUITools.DestroyChildren(DeletedChildrens);

        while (grid.transform.childCount < len)
        {
            grid.CreateChild<scStoreSingleItem>(scPrefabs.Instance.PrefabStoreSingleItem);
        }

        // Assumes the transform order of children matches the order of items.
        List<scStoreSingleItem> lsChilds = grid.transform.ToList().VConvert(v => v.GetComponent<scStoreSingleItem>());
        for (int i = 0; i < items.Count; i++)
        {
            StoreDataRow cur = items[i];
            scStoreSingleItem modify = lsChilds[i];
            modify.Initialize(cur);
        }

        grid.Reposition();
        scrollView.ResetPosition();
        // Shown only while BannerAdvertisementDisabled is false.
        RemoveBannerWhenPurchase.SetActiveSmart(HDModel.StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled == false);
    }

}
