/*
 * Switches between screenshot mode and the normal UI through EventInvoker. The two click handlers
 * only raise events, and the event overrides here slide the buttons and set IsShowing. Start
 * raises the leave event, so the scene begins with the hide button in place and the show button
 * moved up 100 units.
 */
using System.Collections;
using UnityEngine;
using WELRIRIO;
using Util = WELRIRIO.Util;

// UI 숨겼다 보이기.
public class scFieldUIHideSwitch : scEventRecverSingleton<scFieldUIHideSwitch>
{
    [SerializeField]
    GameObject BtnShow;

    [SerializeField]
    GameObject BtnHide;
    
    public bool IsShowing = false;

    void Start()
    {
        WhenShowClicked();
    }

    public override IEnumerator Event_LeaveScreenshotMode()
    {
        scMover.Instance.MoveToTargetLocal(BtnShow, Vector3.up * 100, 0.2f, 1);
        scMover.Instance.MoveToTargetLocal(BtnHide, Vector3.zero, 0.2f, 1);
        IsShowing = true;
        yield break;
    }

    public override IEnumerator Event_EnterScreenshotMode()
    {
        scMover.Instance.MoveToTargetLocal(BtnShow, Vector3.zero, 0.2f, 1);
        scMover.Instance.MoveToTargetLocal(BtnHide, Vector3.up * 100, 0.2f, 1);
        IsShowing = false;
        yield break;
    }

    public void WhenShowClicked()
    {
        SingleTone<EventInvoker>.Instance.Event_LeaveScreenshotMode();
    }

    public void WhenHideClicked()
    {
        SingleTone<EventInvoker>.Instance.Event_EnterScreenshotMode();
    }
}
