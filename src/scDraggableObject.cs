/*
 * Connects an NGUI UIEventTrigger to delegate callbacks. Awake binds press, release and click
 * handlers by name and adds the object to a static list. OnPress marks it pressed. While pressed,
 * Update fires the drag callback every frame the touch inputter reports dragging, and releases
 * when the inputter reports a release. OnDestroy fires a pending release and removes the object
 * from the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using WELRIRIO;

public class scDraggableObject : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance. Entries are removed only in OnDestroy.
    /// </summary>
    static public List<scDraggableObject> TotalDraggables = new List<scDraggableObject>();

    public static void TracePicked()
    {
        StringBuilder sb = new StringBuilder();
        TotalDraggables.FindAll(v => v.IsPressed).VRunEach(v => sb.AppendLine(v.GetHierarchyName()));
    }



    [SerializeField]
    UIEventTrigger MyTrigger;

    [SerializeField]
    bool _pressed = false;

    public Util.DelegateVoid0Param WhenPress;
    public Util.DelegateVoid0Param WhenDraggingThis;
    public Util.DelegateVoid0Param WhenReleaseThis;
    public Util.DelegateVoid0Param WhenClick;

    /// <summary>
    /// These Trigger methods fire the callbacks without touching the pressed state, unlike OnPress
    /// and ReleaseTriggered.
    /// </summary>
    public void TriggerWhenPress()
    {
        if (WhenPress != null)
            WhenPress();
    }

    public void TriggerWhenDraggingThis()
    {
        if (WhenDraggingThis != null)
            WhenDraggingThis();
    }

    public void TriggerWhenReleaseThis()
    {
        if (WhenReleaseThis != null)
            WhenReleaseThis();
    }

    public void TriggerWhenClick()
    {
        if (WhenClick != null)
            WhenClick();
    }

    // Use this for initialization
    void Awake()
    {
        _pressed = false;

        // EventDelegate binds by method name, so OnPress, OnRelease and WhenTouch must keep those
        // names and stay public.
        MyTrigger.onPress.Add(new EventDelegate(this, "OnPress"));
        MyTrigger.onRelease.Add(new EventDelegate(this, "OnRelease"));
        MyTrigger.onClick.Add(new EventDelegate(this, "WhenTouch"));
        TotalDraggables.Add(this);
    }

    public bool IsPressed
    {
        get
        {
            return _pressed;
        }
    }

    public void PressTriggered()
    {
        OnPress();
    }

    public void ReleaseTriggered()
    {
        // The guard makes WhenReleaseThis fire once per press, even if Update and OnDestroy both
        // try to release.
        if (_pressed)
        {
            _pressed = false;
            if (WhenReleaseThis != null)
                WhenReleaseThis();
        }
    }
    // Update is called once per frame
    protected void Update()
    {
        if (_pressed)
        {
            // Fires on every frame of the drag, not once.
            if (scSingleToneForMB<scTouchInputter>.Instance.IsDragging)
            {
                if (WhenDraggingThis != null)
                {
                    WhenDraggingThis();
                }
            }

            // Release comes from the global touch inputter, because the bound OnRelease does
            // nothing.
            if (scSingleToneForMB<scTouchInputter>.Instance.IsReleseNow)
            {
                ReleaseTriggered();
            }
        }
        
    }

    protected void OnDestroy()
    {
        if (_pressed)
        {
            _pressed = false;
            if (WhenReleaseThis != null)
                WhenReleaseThis();
        }
        TotalDraggables.Remove(this);
    }

    public void OnPress()
    {
        // A second press while already pressed fires WhenPress again.
        _pressed = true;
        if (WhenPress != null)
            WhenPress();
    }
    public void OnRelease()
    {
    }
    public void OnDragBegin()
    {
    }
    public void OnDragFinish()
    {
    }
    public void OnDragHover()
    {

    }
    public void OnDragOut()
    {

    }
    public void WhenTouch()
    {
        if (WhenClick != null)
            WhenClick();
    }
}
