/*
 * Scrolls the field horizontally by dragging a shared pivot, pulls it back inside limit markers,
 * and lets it coast after release. Reset picks which field sections are active from the inventory
 * upgrade level and places edge markers around them. WhenPressElement and WhenReleaseElement
 * switch Update between following the pointer and the spring-back and inertia branch. The pointer
 * movement measured while dragging becomes the momentum used after release. SpringOnce applies the
 * same correction in one call, and every limit check compares Relative* markers with the Absolute*
 * markers.
 */
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;
using Util = WELRIRIO.Util;

public class scFieldScrollManager : scEventRecverSingleton<scFieldScrollManager>
{
    /// <summary>
    /// Every section that can appear; Reset activates a prefix of this list and indexes its first
    /// two entries unconditionally, so it needs at least two.
    /// </summary>
    [SerializeField]
    List<UIWidget> originalScrollElements;

    /// <summary>
    /// Rebuilt by Reset from the active sections plus TargetCat_background, and used only to
    /// measure the content's left and right extents.
    /// </summary>
    [SerializeField]
    List<UIWidget> scrollElements;

    [SerializeField]
    UIWidget TargetCat_background;

    [SerializeField]
    Transform movePivot;

    /// <summary>
    /// Also read by scFieldTargetCat to decide whether its notice object is shown.
    /// </summary>
    public Transform AbsoluteLimitLeft;

    public Transform AbsoluteLimitRight;

    /// <summary>
    /// Hard drag bounds set 500 units outside the content edges; while dragging, these may not
    /// cross the absolute limits.
    /// </summary>
    [SerializeField]
    Transform RelativeLimitLeft;

    [SerializeField]
    Transform RelativeLimitRight;

    /// <summary>
    /// Content edges; after release the pivot is pulled until these line up with the absolute
    /// limits.
    /// </summary>
    [SerializeField]
    Transform RelativeEndLeft;

    [SerializeField]
    Transform RelativeEndRight;

    /// <summary>
    /// Placed 50 units inside the active sections' edges, measured before the background is added.
    /// </summary>
    public Transform CatMoveLimitLeft;

    public Transform CatMoveLimitRight;

    /// <summary>
    /// Drag state captured by WhenPressElement: pointer and pivot positions at the moment of the
    /// press.
    /// </summary>
    bool pressing = false;
    Vector2 beginmouse;
    Vector3 beginPivotPos;

    /// <summary>
    /// Helper transforms that put world positions into one local space so their x values can be
    /// subtracted from the markers' local x.
    /// </summary>
    [SerializeField]
    Transform tempPositionerCurrent;
    [SerializeField]
    Transform tempPositionerBegin;
    [SerializeField]
    Transform inner_temp_positioner;

    [SerializeField]
    public Transform AlwaysCenter;

    public bool ScrollX = false;
    public bool ScrollY = false;

    /// <summary>
    /// Pointer x movement during the last drag frame; after release it is applied and decayed as
    /// inertia.
    /// </summary>
    float moment = 0f;

    /// <summary>
    /// Sum of absolute per-frame x movement since the last press; reset to zero on each press.
    /// </summary>
    public float LastDragTotalScrollAmount = 0;

    /// <summary>
    /// Rebuilds the active section list and every edge marker, then resets the cat positioner; also
    /// runs on each inventory change.
    /// </summary>
    public void Reset()
    {
        int upgrade_level = HDModel.StatusHolder<SaveData>.Instance.InventoryUpgradeLevel;

        scrollElements.Clear();

        originalScrollElements.VRunEach(v => v.SetActiveSmart(false));

        int i = 0;
        // The first two sections are always active.
        for (; i < 2; i++)
        {
            scrollElements.Add(originalScrollElements[i].VRun(v=>v.SetActiveSmart(true)));
        }

        if (upgrade_level > 5)
        {
            // One extra section per 5 upgrade levels above 5: level 12 runs j=5 and j=10, giving 4
            // sections, while level 5 or lower keeps 2. The loop stops early when
            // originalScrollElements runs out.
            for (int j = 5; j < upgrade_level; j += 5)
            {
                if (originalScrollElements.Count - 1 < i) break;
                scrollElements.Add(originalScrollElements[i++].VRun(v => v.SetActiveSmart(true)));
            }
        }

        {
            // Extremes are picked by world x, but edges use local x plus or minus half the widget
            // width; a section at local x -300 with width 200 gives edge -400 and a cat limit of
            // -350.
            var min = scrollElements.ArgMin(v => v.transform.position.x);
            var max = scrollElements.ArgMax(v => v.transform.position.x);

            float min_pos = min.transform.localPosition.x - min.width / 2;
            float max_pos = max.transform.localPosition.x + max.width / 2;

            // Added after the cat limits are measured, so cats stay within the sections while the
            // scroll ends also cover the background.
            scrollElements.Add(TargetCat_background);

            CatMoveLimitLeft.VChangeLocalPositionX(min_pos + 50);
            CatMoveLimitRight.VChangeLocalPositionX(max_pos - 50);
        }

        {
            var min = scrollElements.ArgMin(v => v.transform.position.x);
            var max = scrollElements.ArgMax(v => v.transform.position.x);

            float min_pos = min.transform.localPosition.x - min.width / 2;
            float max_pos = max.transform.localPosition.x + max.width / 2;

            RelativeEndLeft.VChangeLocalPositionX(min_pos);
            RelativeEndRight.VChangeLocalPositionX(max_pos);

            // Gives 500 units of overscroll beyond each end while dragging.
            RelativeLimitLeft.VChangeLocalPositionX(min_pos - 500);
            RelativeLimitRight.VChangeLocalPositionX(max_pos + 500);
        }


        // Called after every marker has moved, so anything it reads from them is already current.
        scSingleToneForMB<scCatFieldPositioner>.Instance.Reset();    
    }

    /// <summary>
    /// after_size is ignored; any inventory change triggers a full Reset.
    /// </summary>
    public override System.Collections.IEnumerator Event_InventoryChanged(int after_size)
    {
        Reset();
        yield break;
    }

    public void Set0RightNow()
    {
        // Only moves the pivot; momentum and drag state are left as they were.
        movePivot.localPosition = Vector3.zero;
    }

    public void WhenPressElement()
    {
        pressing = true;
        // Update offsets the pivot by the pointer's movement from this point, starting from
        // beginPivotPos.
        beginmouse = scSingleToneForMB<scTouchInputter>.Instance.MousePosGlobal;

        Util.Put2DOnly(tempPositionerBegin, beginmouse);

        beginPivotPos = movePivot.localPosition;

        LastDragTotalScrollAmount = 0;

        // Starting the current positioner at the press point makes the first Update measure zero
        // momentum if the pointer has not moved.
        Util.Put2DOnly(tempPositionerCurrent, scSingleToneForMB<scTouchInputter>.Instance.MousePosGlobal);
    }

    public void WhenReleaseElement()
    {
        pressing = false;
    }

    /// <summary>
    /// Same correction as the release branch of Update, except that overshoot is removed fully in
    /// this one call, followed by a single inertia step.
    /// </summary>
    public void SpringOnce()
    {
        if (RelativeEndLeft.position.x > AbsoluteLimitLeft.position.x)
        {

            Util.Put2DOnly(inner_temp_positioner, AbsoluteLimitLeft);
            // Gap between the end marker and the absolute limit in inner_temp_positioner's local
            // space; it is negative here because the left end has moved to the right of the limit.
            float amount_new_1 = inner_temp_positioner.localPosition.x - RelativeEndLeft.localPosition.x;
            movePivot.transform.localPosition += new Vector3(amount_new_1, 0f, 0f);
            moment = 0;
        }

        if (RelativeEndRight.position.x < AbsoluteLimitRight.position.x)
        {
            Util.Put2DOnly(inner_temp_positioner, AbsoluteLimitRight);
            float amount_new_2 = inner_temp_positioner.localPosition.x - RelativeEndRight.localPosition.x;
            movePivot.transform.localPosition += new Vector3(amount_new_2, 0f, 0f);
            moment = 0;
        }


        if (!moment.IsZero())
        {
            moment = moment.Clip(-50f, 50f);
            movePivot.transform.localPosition += new Vector3(moment, 0f, 0f);
            moment *= 0.95f;

            if (moment.Vabs() < 1)
            {
                moment = 0;
            }
        }
    }

    void Update()
    {
        // Pinned to the world origin every frame.
        AlwaysCenter.position = Vector3.zero;

        if (pressing)
        {
            var prev_pos = tempPositionerCurrent.transform.localPosition;

            Util.Put2DOnly(tempPositionerCurrent, scSingleToneForMB<scTouchInputter>.Instance.MousePosGlobal);

            var cur_pos = tempPositionerCurrent.transform.localPosition;

            var beg_pos = tempPositionerBegin.transform.localPosition;

            // Only the last frame's movement is kept, so the release speed reflects the final drag
            // frame.
            moment = cur_pos.x - prev_pos.x;

            LastDragTotalScrollAmount += moment.Vabs();

            // Measured from the press point rather than summed per frame, so the pivot stays
            // locked to the pointer without drift.
            var delta = cur_pos - beg_pos;

            if (!ScrollX) delta.x = 0;
            if (!ScrollY) delta.y = 0;

            movePivot.localPosition = beginPivotPos + delta;


            // Hard clamp: the overscroll markers may not cross the absolute limits, capping
            // overscroll at 500 units past the content edges.
            if (RelativeLimitRight.position.x < AbsoluteLimitRight.position.x)
            {
                Util.Put2DOnly(inner_temp_positioner, AbsoluteLimitRight);
                float amount_new_2 = inner_temp_positioner.localPosition.x - RelativeLimitRight.localPosition.x;
                movePivot.transform.localPosition += new Vector3(amount_new_2, 0f, 0f);
            }

            if (RelativeLimitLeft.position.x > AbsoluteLimitLeft.position.x)
            {
                Util.Put2DOnly(inner_temp_positioner, AbsoluteLimitLeft);
                float amount_new_1 = inner_temp_positioner.localPosition.x - RelativeLimitLeft.localPosition.x;
                movePivot.transform.localPosition += new Vector3(amount_new_1, 0f, 0f);
            }
        }
        else
        {
            if (RelativeEndLeft.position.x > AbsoluteLimitLeft.position.x)
            {
                Util.Put2DOnly(inner_temp_positioner, AbsoluteLimitLeft);
                float amount_new_1 = inner_temp_positioner.localPosition.x - RelativeEndLeft.localPosition.x;

                // Spring-back: a gap under 10 snaps shut, otherwise 5% of it closes each frame; a
                // gap of 200 moves 10, then 9.5 on the next frame.
                if (amount_new_1.Vabs() < 10)
                {
                    movePivot.transform.localPosition += new Vector3(amount_new_1, 0f, 0f);
                }
                else
                {
                    movePivot.transform.localPosition += new Vector3(amount_new_1*0.05f, 0f, 0f);
                }
                // Momentum is dropped while the spring is pulling, so inertia cannot push further
                // past the limit.
                moment = 0f;
            }

            if (RelativeEndRight.position.x < AbsoluteLimitRight.position.x)
            {
                Util.Put2DOnly(inner_temp_positioner, AbsoluteLimitRight);
                float amount_new_2 = inner_temp_positioner.localPosition.x - RelativeEndRight.localPosition.x;

                if (amount_new_2.Vabs() < 10)
                {
                    movePivot.transform.localPosition += new Vector3(amount_new_2, 0f, 0f);
                }
                else
                {
                    movePivot.transform.localPosition += new Vector3(amount_new_2 * 0.05f, 0f, 0f);
                }

                moment = 0;
            }

            // Inertia is clipped to ±50 per frame, multiplied by 0.95 each frame and stopped below
            // 1; starting at 50, it stops after about 77 frames.
            if (!moment.IsZero())
            {
                moment = moment.Clip(-50f, 50f);
                movePivot.transform.localPosition += new Vector3(moment, 0f, 0f);
                moment *= 0.95f;

                if (moment.Vabs()<1)
                {
                    moment = 0;
                }
            }
        }
    }
}
