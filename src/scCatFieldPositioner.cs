/*
 * Holds two marker transforms that bound where cats may stand in the field. Two frames after
 * Start, Reset places them at the scroll manager's horizontal cat limits, inset 0.1, and at the
 * cat positioner's global top and bottom. It then restores their parent, so the getters report
 * those bounds as local coordinates of that parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELRIRIO;
using static WELRIRIO.Util;

public class scCatFieldPositioner : scSingleToneForMB<scCatFieldPositioner>
{
    [SerializeField] private Transform leftup, rightbottom;

	// Use this for initialization
	void Start () 
    {
        mainloop().VPlay();
    }

    public void Reset()
    {
        var bglist = scBackground.Instance.BackgroundList;
        bglist.VSort(v => v.transform.localPosition.x);
        
        
        Transform parentBefore = leftup.parent;
        // The markers are placed while parented under the background pivot and are moved back
        // afterwards.
        leftup.parent = scBackground.Instance.Pivot;
        rightbottom.parent = scBackground.Instance.Pivot;
        
        Transform catmoveleft = scFieldScrollManager.Instance.CatMoveLimitLeft;
        Transform catmoveright = scFieldScrollManager.Instance.CatMoveLimitRight;
        
        
        leftup.position = catmoveleft.transform.position;
        // The 0.1 inset keeps the left bound just inside the scroll limit; the height comes from
        // Positioner_Cat.UpGlobal.
        leftup.position = new Vector3(catmoveleft.transform.position.x + 0.1f, scField.Instance.Positioner_Cat.UpGlobal, 0f);
        rightbottom.position = catmoveright.transform.position; 
        // The right bound is inset by 0.1 the other way, and its height comes from DownGlobal.
        rightbottom.position = new Vector3(catmoveright.transform.position.x - 0.1f, scField.Instance.Positioner_Cat.DownGlobal, 0f);

        leftup.parent = parentBefore;
        rightbottom.parent = parentBefore;
    }

    IEnumerator mainloop()
    {
        // Two frames pass before the first Reset; Reset is public and can be called again later.
        yield return null;
        yield return null;

        Reset();
    }

    /// <summary>
    /// The left-up marker's x and y give LeftLocal and UpLocal; the right-bottom marker gives
    /// RightLocal and DownLocal.
    /// </summary>
    public Vector2 LeftUpLocal
    {
        get { return leftup.localPosition; }
    }

    public Vector2 RightBottomLocal
    {
        get { return rightbottom.localPosition; }
    }
    public float LeftLocal
    {
        get { return LeftUpLocal.x; }
    }

    public float RightLocal
    {
        get { return RightBottomLocal.x; }
    }

    public float UpLocal
    {
        get { return LeftUpLocal.y; }
    }

    public float DownLocal
    {
        get { return RightBottomLocal.y; }
    }
}
