/*
 * Resolves a two-letter language code once and caches it in the static ISO field, which every
 * instance shares. The constructor checks that cache. If it is empty, the constructor starts
 * GetISOCode as a coroutine and reports Loading until the coroutine finishes. The coroutine polls
 * the director's locale for a bounded wait. If the locale is still empty after that, it falls back
 * to mapping the device's system language. Callers should poll Loading until it is false before
 * reading ISOCode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WELRIRIO;

using HDModel;


public class ISOCodeGetter
{
    /// <summary>
    /// False only while the lookup started by this instance is running; an instance created after
    /// ISO is set reports not loading at once.
    /// </summary>
    bool loadfinish;

    public static string ISO;

    public ISOCodeGetter()
    {
        loadfinish = true;
        // Every instance constructed while ISO is still empty starts its own coroutine, so two
        // early instances both run a lookup and both write ISO.
        if (ISO.IsNullOrEmpty())
        {
            loadfinish = false;
            GetISOCode().VPlay();
        }
    }

    public string ISOCode
    {
        get
        {
            return ISO;
        }
    }


    public bool Loading
    {
        get
        {
            return !loadfinish;
        }
    }



    public IEnumerator GetISOCode()
    {
        // Yields one frame before the first locale check, so the director gets at least one frame
        // to set its locale.
        yield return null;

        CWait w = new CWait(3.0f);
        // Checks each frame until the locale is non-empty or the CWait of 3.0 runs out, whichever
        // comes first.
        while (MonoSingleton<DirectorBase>.Instance.locale().IsNullOrEmpty() && w.NotYet)
            yield return null;

        // Re-checks after the loop, because the loop also ends on timeout with the locale still
        // empty.
        if (MonoSingleton<DirectorBase>.Instance.locale().IsNullOrEmpty())
        {
            ISO = Get2LetterISOCodeFromSystemLanguage();
        }
        else
        {
            ISO = MonoSingleton<DirectorBase>.Instance.locale();
        }
        loadfinish = true;
        yield break;
    }

    /// <summary>
    /// Returns an uppercase two-letter code for Application.systemLanguage. For example,
    /// ChineseSimplified and ChineseTraditional both give "ZH", and Hebrew and Indonesian give the
    /// older codes "IW" and "IN".
    /// </summary>
    public static string Get2LetterISOCodeFromSystemLanguage()
    {
        SystemLanguage lang = Application.systemLanguage;
        string name = "EN";

        switch (lang)
        {
            case SystemLanguage.Afrikaans: name = "AF"; break;
            case SystemLanguage.Arabic: name = "AR"; break;
            case SystemLanguage.Basque: name = "EU"; break;
            case SystemLanguage.Belarusian: name = "BE"; break;
            case SystemLanguage.Bulgarian: name = "BG"; break;
            case SystemLanguage.Catalan: name = "CA"; break;
            case SystemLanguage.Chinese: case SystemLanguage.ChineseSimplified: case SystemLanguage.ChineseTraditional: name = "ZH"; break;
            case SystemLanguage.Czech: name = "CS"; break;
            case SystemLanguage.Danish: name = "DA"; break;
            case SystemLanguage.Dutch: name = "NL"; break;
            case SystemLanguage.English: name = "EN"; break;
            case SystemLanguage.Estonian: name = "ET"; break;
            case SystemLanguage.Faroese: name = "FO"; break;
            case SystemLanguage.Finnish: name = "FI"; break;
            case SystemLanguage.French: name = "FR"; break;
            case SystemLanguage.German: name = "DE"; break;
            case SystemLanguage.Greek: name = "EL"; break;
            case SystemLanguage.Hebrew: name = "IW"; break;
            case SystemLanguage.Hungarian: name = "HU"; break;
            case SystemLanguage.Icelandic: name = "IS"; break;
            case SystemLanguage.Indonesian: name = "IN"; break;
            case SystemLanguage.Italian: name = "IT"; break;
            case SystemLanguage.Japanese: name = "JA"; break;
            case SystemLanguage.Korean: name = "KO"; break;
            case SystemLanguage.Latvian: name = "LV"; break;
            case SystemLanguage.Lithuanian: name = "LT"; break;
            case SystemLanguage.Norwegian: name = "NO"; break;
            case SystemLanguage.Polish: name = "PL"; break;
            case SystemLanguage.Portuguese: name = "PT"; break;
            case SystemLanguage.Romanian: name = "RO"; break;
            case SystemLanguage.Russian: name = "RU"; break;
            case SystemLanguage.SerboCroatian: name = "SH"; break;
            case SystemLanguage.Slovak: name = "SK"; break;
            case SystemLanguage.Slovenian: name = "SL"; break;
            case SystemLanguage.Spanish: name = "ES"; break;
            case SystemLanguage.Swedish: name = "SV"; break;
            case SystemLanguage.Thai: name = "TH"; break;
            case SystemLanguage.Turkish: name = "TR"; break;
            case SystemLanguage.Ukrainian: name = "UK"; break;
            case SystemLanguage.Unknown: name = "EN"; break;
            case SystemLanguage.Vietnamese: name = "VI"; break;
            // Languages with no case keep the "EN" set above, the same result as Unknown.
            default: break;
        }
        return name;
    }
}
