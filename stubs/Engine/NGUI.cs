// Stands in for NGUI (global namespace): widgets, grid, tweens, event triggers, EventDelegate, NGUITools, BetterList. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum AspectRatioSource { Free }

    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Color mColor = new Color(1f, 1f, 1f);
    // The callers only ever use Free (GameSystem.SpriteResize saves, clears and restores it), so it constrains nothing.
    public AspectRatioSource keepAspectRatio { get; set; }

    // Like NGUI, at least 2.
    public virtual int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
    public virtual int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }

    // The native size of the art is unknown here, so the size stays as it is.
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    const int fontSize = 20;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    static readonly Regex markup = new Regex(@"\[[^\[\]]*\]");

    // The text without NGUI markup ([FFF954], [b], [-], [sub], ...).
    public string plainText { get { return markup.Replace(mText, ""); } }

    // Estimated from the text: half a font size per character of the longest line, one font size per line.
    public override int width {
        get {
            int longest = 0;
            foreach (string line in plainText.Split('\n')) longest = Math.Max(longest, line.Length);
            return Math.Max(2, (int)Math.Round(longest * fontSize * 0.5f));
        }
        set { base.width = value; }
    }
    public override int height {
        get { return Math.Max(2, plainText.Split('\n').Length * fontSize); }
        set { base.height = value; }
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIWidget { }

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    // The active children sorted by name (ordinal; ties keep sibling order), like NGUI's hideInactive + Alphabetic.
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform) if (t.gameObject.activeSelf) list.Add(t);
        return list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    // Lays the children out in sorted order in a row (Horizontal) or a column (Vertical); sibling order stays.
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++) {
            float z = list[i].localPosition.z;
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(i * cellWidth, 0f, z) : new Vector3(0f, -i * cellHeight, z);
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public void ResetToBeginning() { }
    public void PlayForward() { enabled = true; }
}

public class TweenPosition : UITweener { }

public class UIAnchor : MonoBehaviour { }

public class UIStretch : MonoBehaviour
{
    public enum Style { None, FillKeepingRatio }
    public Style style = Style.None;
}

public class UISpriteAnimation : MonoBehaviour { }

// EnginePlayer.Tap runs onPress, onRelease, then onClick.
public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

// EnginePlayer.Tap runs onClick.
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }
    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour) { mTarget = (MonoBehaviour)call.Target; mMethodName = call.Method.Name; }
    }

    // Calls the callback, or target's parameterless method of that name; false when there is nothing to call.
    public bool Execute()
    {
        if (mCallback != null && (!(mCallback.Target is MonoBehaviour) || mTarget != null)) { mCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo m = null;
        for (Type t = mTarget.GetType(); m == null && t != null; t = t.BaseType)
            m = t.GetMethod(mMethodName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null) { Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()"); return false; }
        m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }
}

public static class NGUITools
{
    // Detaches every child at once (childCount is 0 on return), then destroys them at the end of the frame.
    public static void DestroyChildren(this Transform t)
    {
        while (t.childCount > 0) {
            Transform child = t.GetChild(0);
            child.parent = null;
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

}

// Like NGUI's: foreach by pattern (no IEnumerable<T>, so no LINQ) over the first size items.
public class BetterList<T>
{
    T[] buffer = new T[0];
    public int size;

    public T this[int i] { get { return buffer[i]; } }

    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }

    public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
}
