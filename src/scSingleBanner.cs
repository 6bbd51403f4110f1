/*
 * Represents one banner entry: Content controls its visibility, and URL is what the top banner
 * opens on click. Show activates the single language variant that matches the saved current
 * locale. Show and Close both return the entry so calls can be chained.
 */
using UnityEngine;
using HDModel;
using WELRIRIO;

public class scSingleBanner : MonoBehaviour {
    public string URL;
    public GameObject Content;

    [SerializeField]
    GameObject GKorean;

    [SerializeField]
    GameObject GEng;

    [SerializeField]
    GameObject GJpn;

    [SerializeField]
    GameObject GCNSimple;

    [SerializeField]
    GameObject GCNTradtional;

    public scSingleBanner Show() {
        Content.SetActiveSmart(true);
        SystemLanguage lang = (SystemLanguage)StatusHolder<SaveData>.Instance.CurrentLocale;

        // All variants are switched off first so a previous language's object never stays visible
        // next to the new one.
        GKorean.SetActiveSmart(false);
        GEng.SetActiveSmart(false);
        GJpn.SetActiveSmart(false);
        GCNSimple.SetActiveSmart(false);
        GCNTradtional.SetActiveSmart(false);

        switch(lang) {
            case SystemLanguage.Korean:
                GKorean.SetActiveSmart(true);
                break;
            case SystemLanguage.Japanese:
                GJpn.SetActiveSmart(true);
                break;
            case SystemLanguage.English:
                GEng.SetActiveSmart(true);
                break;
            case SystemLanguage.ChineseSimplified:
                GCNSimple.SetActiveSmart(true);
                break;
            case SystemLanguage.ChineseTraditional:
                GCNTradtional.SetActiveSmart(true);
                break;
            // Any locale other than the four named cases, for example French, falls back to the
            // English variant.
            default:
                GEng.SetActiveSmart(true);
                break;
        }
        return this;
    }

    public scSingleBanner Close() {
        Content.SetActiveSmart(false);
        return this;
    }
}
