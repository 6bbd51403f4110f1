/*
 * Singleton that exposes a content object and a pivot. BackgroundList is rebuilt on each read from
 * the elements Pivot.ToList() yields, keeping only those that have a UIWidget.
 */
using UnityEngine;
using System.Collections.Generic;
using WELRIRIO;

public class scBackground : scSingleToneForMB<scBackground>
{
    public GameObject Content;
    public Transform Pivot;

    public List<UIWidget> BackgroundList
    {
        get
        {
            return Pivot.ToList().VConvert((v => v.GetComponent<UIWidget>()))
                .VFilter(v => v != null);
        }
    }
}
