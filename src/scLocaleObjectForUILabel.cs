/*
 * Localized text for a UILabel: a key plus either fixed arguments or a generator that produces
 * them. Refresh looks the key up in LocaleTable and writes the text, formatting it when there are
 * arguments. With a generator the label is rebuilt every frame, so live values stay current. It
 * also redraws on enable unless the game is still loading.
 */
using UnityEngine;
using System;
using WELRIRIO;
using static WELRIRIO.Util;

[RequireComponent(typeof(UILabel))]
public class scLocaleObjectForUILabel : MonoBehaviour
{
    public String CurrentKey = "";
    public object[] CurrentObjects;
    
    private UILabel _mylabel;

    /// <summary>
    /// When set, it supplies new arguments on every Refresh and overrides CurrentObjects.
    /// </summary>
    private DelegateParam<object[]> ParamWordsGenerator = null;
    
    [SerializeField]
    UILabel mylabel
    {
        get
        {
            if (_mylabel == null)
            {
                _mylabel = this.GetComponent<UILabel>();
            }
            return this._mylabel;
        }
    }

    void OnEnable()
    {
        if (mylabel == null)
        {
        }
        if (!GameInitializer.NowLoading)
        {
            Refresh();
        }
    }

    public void SetTerm(string key, params object[] paramwords)
    {
        CurrentKey = key;
        CurrentObjects = paramwords;
        // Fixed arguments drop any earlier generator, which also stops the per-frame refresh.
        ParamWordsGenerator = null;
        this.Refresh();
    }

    public void SetTerm(string key, DelegateParam<object[]> generator)
    {
        CurrentKey = key;
        ParamWordsGenerator = generator;
        this.Refresh();
    }

    public void SetTerm(string key, DelegateParam<object> generator)
    {
        CurrentKey = key;
        // Wraps a single-value generator into a one-element argument array.
        ParamWordsGenerator = () => new object[] {generator()};
        this.Refresh();
    }

    public void ClearKey()
    {
        // The label text itself is left as it is, because ClearKey does not refresh.
        CurrentKey = string.Empty;
        CurrentObjects = new object[0];
        ParamWordsGenerator = null;
    }

    public void Refresh()
    {
        string targetstr = string.Empty;
        bool isTryGetSucceed = WELRIRIO.SingleTone<LocaleTable>.Instance.TryGet(CurrentKey, out targetstr);
        // An unknown key leaves the label text unchanged.
        if (isTryGetSucceed)
        {
            if (ParamWordsGenerator != null) CurrentObjects = ParamWordsGenerator();
            if (CurrentObjects == null || CurrentObjects.Length == 0)
            {
                mylabel.text = targetstr; 
            }
            else
            {
                // Arguments fill the placeholders: a template "{0}/{1}" with 3 and 5 gives "3/5".
                mylabel.text = String.Format(targetstr, CurrentObjects);
            }
        }
        else
        {
        }
    }

    void Update()
    {
        // Generator-backed labels redo the lookup and formatting every frame.
        if (ParamWordsGenerator != null) Refresh();
    }

}
