/*
 * Owns the field where cats stand as scFieldItem children of CatParent. TotalCats_ClonedList
 * builds a fresh list of those items on each access. Clear removes them through DeletedItems.
 * GetOrCreateCat_OnlyFromSaveData spawns a field item for an owned cat that is missing and focuses
 * it if it is the selected instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using HDModel;
using WELRIRIO;
using static WELRIRIO.Defines;
using static WELRIRIO.Util;
using UnityObject = UnityEngine.Object;

public class scField : scSingleToneForMB<scField>
{
    public GameObject Content;

    public Transform CatParent;

    public scFieldPositioner Positioner;
    public scFieldPositioner Positioner_Cat;


    [SerializeField]
    private Transform DeletedItems;

    public List<scFieldItem> TotalCats_ClonedList
    {
        get
        {
            // Children without an scFieldItem are left out, and each call builds a new list.
            return CatParent.ToList().VConvert(v => v.GetComponent<scFieldItem>()).VFilter(v => v!=null);
        }
    }

    public void Clear()
    {
        // Only item children are moved out; other children of CatParent stay.
        CatParent.ToList().VFilter(v => v.GetComponent<scFieldItem>() != null).VRunEach(v => v.transform.parent = DeletedItems);
        DeletedItems.DestroyChildren();
    }

    public scFieldItem GetOrCreateCat_OnlyFromSaveData(int refid)
    {
        var catfromthisfield = TotalCats_ClonedList.Find(v => v.CInfo.RefID == refid); //SaveData에는 있지만, Field에는 없는거 체크한다
        if (catfromthisfield == null)
        {
            CatInfo SavedCat = StatusHolder<SaveData>.Instance.TotalCats.Find(v => v.RefID == refid);
            // Returns null for a RefID the player does not own, and nothing is spawned.
            if (SavedCat == null) return null;

            scFieldItem newitem = scPrefabs.CreateChild<scFieldItem>(CatParent, scPrefabs.Instance.PrefabFieldItem);
            newitem.Initialize(SavedCat);
            catfromthisfield = newitem;

        }

        // Only the selected instance gets the simulated click, the scroll to the cat and the
        // spring effect; the almanac sets SelectedCatInstanceID just before calling this.
        if (catfromthisfield.CInfo.InstanceID == StatusHolder<SaveData>.Instance.SelectedCatInstanceID)
        {
            catfromthisfield.GetComponent<scFieldItemSelector>().WhenClicked();
            scFieldScroller.Instance.ScrollToCatOnce();
            scFieldScrollManager.Instance.SpringOnce();
        }
        return catfromthisfield;
    }


}
