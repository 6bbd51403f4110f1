/*
 * Slides a button between ShowLocalPos and HideLocalPos when screenshot mode is entered or left.
 * Show and Hide first stop the running move. After delay, each starts a move whose time is
 * proportional to the distance still left, so reversing halfway takes half the time. Pressing the
 * object forwards to the hide manager.
 */
using System.Collections;
using System.Collections.Generic;

using WELRIRIO;

using UnityEngine;


public class scButtonHider : scEventRecver
{
    public float delay;
    public Vector3 ShowLocalPos;
    public Vector3 HideLocalPos;

    CoroutineClass current;
    /// <summary>
    /// Seconds for a move across the full show-to-hide distance.
    /// </summary>
    float Speed = 0.3f;


    private void OnMouseDown()
    {
        scSingleToneForMB<scButtonHideManager>.Instance.WhenPress();
    }

    public override IEnumerator Event_LeaveScreenshotMode()
    {
        Show();
        yield break;
    }
    public override IEnumerator Event_EnterScreenshotMode()
    {
        Hide();
        yield break;
    }


    public void Show()
    {
        current.StopIfNotNull();
        current = ShowCoroutine().VPlay();
    }

    public void Hide()
    {
        current.StopIfNotNull();
        current = HideCoroutine().VPlay();
    }


    IEnumerator HideCoroutine()
    {
        yield return CWait.ForSeconds_IgnorePause(delay);
        current.StopIfNotNull(); // showing stop
        Vector3 current_length = HideLocalPos - transform.localPosition;
        Vector3 full_length = HideLocalPos - ShowLocalPos;
        // The ratio is the remaining distance over the full distance. For example, starting
        // halfway gives 0.5 × 0.3 = 0.15 seconds.
        float ratio = current_length.magnitude / full_length.magnitude; // if "0" -> exploded
        float time = ratio * Speed;

        scMover.Instance.MoveToTargetLocal(gameObject, HideLocalPos, time, 1, true);
    }

    IEnumerator ShowCoroutine()
    {
        yield return CWait.ForSeconds_IgnorePause(delay);
        // Same ratio as in HideCoroutine, but measured to ShowLocalPos, so a button already shown
        // gets a zero-length move.
        Vector3 current_length = ShowLocalPos - transform.localPosition;
        Vector3 full_length = HideLocalPos - ShowLocalPos;
        float ratio = current_length.magnitude / full_length.magnitude; // if "0" -> exploded
        float time = ratio * Speed;

        scMover.Instance.MoveToTargetLocal(gameObject, ShowLocalPos, time, 1, true);
    }
}
