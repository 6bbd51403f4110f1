/*
 * Broadcasts game events to every live receiver component. scEventRecver instances add themselves
 * to the EventInvoker singleton in Awake and leave in OnDestroy. Each public Event_ method wraps a
 * private coroutine that walks the receivers and starts their matching virtual coroutine. RunEvent
 * starts that coroutine and files the handle under the event's name, so CancelAllEvent can stop
 * every running copy. Receivers override only the events they handle; the defaults end at once.
 */
using System.Collections; using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WELRIRIO
{
    public class EventInvoker : SingleTone<EventInvoker>
    {
        /// <summary>
        /// Kept in the order receivers awoke, which is the order dispatch visits them; Add does not
        /// check for duplicates and List.Remove drops only the first match.
        /// </summary>
        List<scEventRecver> TotalEventComponents = new List<scEventRecver>();
        /// <summary>
        /// Keyed by the name string given to RunEvent; there is a list per name because the same
        /// event can be raised again before earlier runs finish.
        /// </summary>
        Dictionary<string, List<CoroutineClass>> CurrentRunningEvents = new Dictionary<string, List<CoroutineClass>>();


        /// <summary>
        /// Every public raiser follows this shape: the string must equal the name later passed to
        /// CancelAllEvent, so Event_InventoryChanged(5) is tracked under "Event_InventoryChanged".
        /// </summary>
        public CoroutineClass Event_InventoryChanged(int after_size)
        {
            return RunEvent("Event_InventoryChanged", _Event_InventoryChanged(after_size));
        }

        /// <summary>
        /// Receivers are handled one at a time in list order: each one's coroutine is started with
        /// Begin and yielded before the next is checked. IsActiveSmart is tested when a receiver is
        /// reached, so one deactivated by an earlier handler is skipped. The loop walks the result
        /// of Clone(), not the field itself.
        /// </summary>
        IEnumerator _Event_InventoryChanged(int after_size)
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_InventoryChanged(after_size));
        }

        public CoroutineClass Event_CatGainAfter(int refid)
        {
            return RunEvent("Event_CatGainAfter", _Event_CatGainAfter(refid));
        }

        IEnumerator _Event_CatGainAfter(int refid)
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_CatGainAfter(refid));
        }

        public CoroutineClass Event_LanguageChanged(SystemLanguage to)
        {
            return RunEvent("Event_LanguageChanged", _Event_LanguageChanged(to));
        }

        IEnumerator _Event_LanguageChanged(SystemLanguage to)
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_LanguageChanged(to));
        }

        public CoroutineClass Event_PurchaseProcessFinished(string goods_unique_id, bool buy_ok)
        {
            return RunEvent("Event_PurchaseProcessFinished", _Event_PurchaseProcessFinished(goods_unique_id, buy_ok));
        }

        IEnumerator _Event_PurchaseProcessFinished(string goods_unique_id, bool buy_ok)
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_PurchaseProcessFinished(goods_unique_id, buy_ok));
        }

        public CoroutineClass Event_RewardedVideoClosed()
        {
            return RunEvent("Event_RewardedVideoClosed", _Event_RewardedVideoClosed());
        }

        IEnumerator _Event_RewardedVideoClosed()
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_RewardedVideoClosed());
        }

        public CoroutineClass Event_NicknameChanged(string to)
        {
            return RunEvent("Event_NicknameChanged", _Event_NicknameChanged(to));
        }

        IEnumerator _Event_NicknameChanged(string to)
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_NicknameChanged(to));
        }

        public CoroutineClass Event_FieldItemPressed(scFieldItem fi)
        {
            return RunEvent("Event_FieldItemPressed", _Event_FieldItemPressed(fi));
        }

        IEnumerator _Event_FieldItemPressed(scFieldItem fi)
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_FieldItemPressed(fi));
        }

        public CoroutineClass Event_EnterScreenshotMode()
        {
            return RunEvent("Event_EnterScreenshotMode", _Event_EnterScreenshotMode());
        }

        IEnumerator _Event_EnterScreenshotMode()
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_EnterScreenshotMode());
        }

        public CoroutineClass Event_LeaveScreenshotMode()
        {
            return RunEvent("Event_LeaveScreenshotMode", _Event_LeaveScreenshotMode());
        }

        IEnumerator _Event_LeaveScreenshotMode()
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_LeaveScreenshotMode());
        }

        public CoroutineClass Event_FieldPressed()
        {
            return RunEvent("Event_FieldPressed", _Event_FieldPressed());
        }

        IEnumerator _Event_FieldPressed()
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_FieldPressed());
        }

        public CoroutineClass Event_Test(int i)
        {
            return RunEvent("Event_Test", _Event_Test(i));
        }

        IEnumerator _Event_Test(int i)
        {
            var ls = TotalEventComponents.Clone();
            foreach (var v in ls)
                if (v.IsActiveSmart())
                    yield return scCoroutine.Instance.Begin(v.Event_Test(i));
        }
 
        /// <summary>
        /// The routine goes to VPlay first; only when the returned handle's br is true is it filed
        /// under eventname with a finish function that unfiles it. Otherwise the handle is still
        /// returned, but CancelAllEvent cannot reach it.
        /// </summary>
        public CoroutineClass RunEvent(string eventname, IEnumerator routine)
        {
            var coor = routine.VPlay();
            if (coor.br)
            {
                CurrentRunningEvents
                    .GetOrCreate(eventname, () => new List<CoroutineClass>())
                    .Add(coor);
                coor.SetFinishFunction(v => RemoveEvent(eventname, v));
            }
            return coor;
        }

        /// <summary>
        /// List.Remove changes nothing when the handle is not in the list.
        /// </summary>
        void RemoveEvent(string eventname, CoroutineClass cc)
        {
            CurrentRunningEvents.GetOrCreate(eventname, () => new List<CoroutineClass>()).Remove(cc);
        }

        /// <summary>
        /// Called from scEventRecver.Awake; a receiver registered twice is visited twice per event.
        /// </summary>
        public void RegisterEvent(scEventRecver e)
        {
            TotalEventComponents.Add(e);
        }

        public void RemoveEvent(scEventRecver e)
        {
            TotalEventComponents.Remove(e);
        }

        public void WhenHeroUpdated()
        {
        }

        /// <summary>
        /// An unknown name yields an empty list, so nothing is stopped. ToArray snapshots the
        /// handles first, because each one's finish function from RunEvent removes it from this
        /// same list.
        /// </summary>
        public void CancelAllEvent(string name)
        {
            var list = CurrentRunningEvents.GetValue(name, () => new List<CoroutineClass>()).ToArray();
            list.VRunEach(v => scCoroutine.Instance.StopRecusively(v));
        }
    }

    /// <summary>
    /// Base for components that react to events: override any virtual Event_ coroutine, since the
    /// defaults yield nothing. Awake and OnDestroy are non-virtual, so a subclass declaring its own
    /// must call base.Awake() and base.OnDestroy(), as scEventRecverSingleton does, or it will not
    /// be registered or removed.
    /// </summary>
    public abstract class scEventRecver : MonoBehaviour
    {
        public virtual IEnumerator Event_InventoryChanged(int after_size) { yield break; }
        public virtual IEnumerator Event_CatGainAfter(int refid) { yield break; }
        public virtual IEnumerator Event_LanguageChanged(SystemLanguage to) { yield break; }
        public virtual IEnumerator Event_PurchaseProcessFinished(string goods_unique_id, bool buy_ok) { yield break; }
        public virtual IEnumerator Event_RewardedVideoClosed() { yield break; }
        public virtual IEnumerator Event_NicknameChanged(string to) { yield break; }
        public virtual IEnumerator Event_FieldItemPressed(scFieldItem fi) { yield break; }
        public virtual IEnumerator Event_EnterScreenshotMode() { yield break; }
        public virtual IEnumerator Event_LeaveScreenshotMode() { yield break; }
        public virtual IEnumerator Event_FieldPressed() { yield break; }
        public virtual IEnumerator Event_Test(int i) { yield break; }

        protected void Awake()
        {
            EventInvoker.Instance.RegisterEvent(this);
        }

        protected void OnDestroy()
        {
            EventInvoker.Instance.RemoveEvent(this);
        }
    }

    /// <summary>
    /// One delegate signature per event, matching the scEventRecver parameters but returning void.
    /// </summary>
    public class Events_Raw : MonoBehaviour
    {
        delegate void CatGainAfter(int refid);
        delegate void EnterScreenshotMode();
        delegate void FieldItemPressed(scFieldItem fi);
        delegate void FieldPressed();
        delegate void InventoryChanged(int after_size);
        delegate void LanguageChanged(SystemLanguage to);
        delegate void LeaveScreenshotMode();
        delegate void NicknameChanged(string to);
        delegate void PurchaseProcessFinished(string goods_unique_id, bool buy_ok);
        delegate void RewardedVideoClosed();
        delegate void Test(int i);
    }

    /// <summary>
    /// Adds a static Instance that points at the most recently awakened T. OnDestroy clears it only
    /// while it still refers to this object: if A then B awake, Instance is B, and destroying A
    /// leaves it as B.
    /// </summary>
    public class scEventRecverSingleton<T> : scEventRecver where T : scEventRecverSingleton<T>
    {
        new protected void Awake()
        {
            base.Awake();
            Instance = this as T;
        }

        new protected void OnDestroy()
        {
            if (Instance == this as T)
                Instance = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Null before any T awakes and after the current one is destroyed.
        /// </summary>
        public static T Instance;
    }
}
