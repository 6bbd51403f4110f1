/*
 * Adjusts the puzzle layout to the screen shape at startup. On screens whose height-to-width ratio
 * is below limit_min_aspect, Awake moves the pivot under the anchor and switches the stretch to
 * keep its ratio. Start then runs a short coroutine that moves the pivot under the stretch and
 * enables every UIAnchor in the scene, one frame apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;
public class scMainPuzzleStretchController : MonoBehaviour
{
    [SerializeField] UIAnchor myAnchor;
    [SerializeField] UIStretch myStretch;
    [SerializeField] Transform PivotFor111;
    Vector3 localscale_for_pivot111;
    Vector3 localpos_for_pivot111;

    private void Awake()
    {
        // The pivot's local scale and position are recorded before any reparenting changes them.
        localscale_for_pivot111 = PivotFor111.transform.localScale;
        localpos_for_pivot111 = PivotFor111.transform.localPosition;
        // Example: a 1080x2340 screen gives 2.17, which is not below the limit, so the layout is
        // left alone; a 1536x2048 screen gives 1.33, which is below it and triggers the reparent.
        float aspectratio = (float)Screen.height / (float)Screen.width;
        if(aspectratio < limit_min_aspect)
        {
            // Assigning Transform.parent keeps the pivot's world position, so it stays where it
            // was on screen while now following the anchor.
            PivotFor111.transform.parent = myAnchor.transform;
            myStretch.style = UIStretch.Style.FillKeepingRatio;
        }
    }

    public void Start()
    {
        balancer().VPlay();
    }

    public float limit_min_aspect
    {
        get
        {
            return 1.7777778f;
        }
    }
    IEnumerator balancer()
    {
        // Each yield waits one frame, so the reparent and the anchor enabling each run in a later
        // frame than the step before them.
        yield return null;
        PivotFor111.transform.parent = myStretch.transform;
        yield return null;
        Util.FindAllInCurrentScene<UIAnchor>().VRunEach((UIAnchor v) => { return v.enabled = true; });
    }
}
