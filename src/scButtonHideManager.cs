/*
 * Singleton whose waitAndHide coroutine waits ButtonHideWaitTime, ignoring pause, and then raises
 * the enter-screenshot-mode event. scButtonHider instances answer that event by sliding their
 * buttons away.
 */
using UnityEngine;

using WELRIRIO;

using System.Collections;
using System.Collections.Generic;

public class scButtonHideManager : scSingleToneForMB<scButtonHideManager>
{
    private CoroutineClass current;

    public void WhenPress()
    {
    }


    IEnumerator waitAndHide()
    {
        yield return CWait.ForSeconds_IgnorePause(RefTable.StubValues.ButtonHideWaitTime);
        SingleTone<EventInvoker>.Instance.Event_EnterScreenshotMode();
    }

    // Use this for initialization
    void Start()
    {

    }
}
