/*
 * Language picker. Open shows the panel, registers Close on the back-button stack and marks the
 * current language, and Close undoes both. Each scLanguageChangeItem pairs a SystemLanguage with
 * its check mark. ButtonPressed switches the locale, re-marks the items, announces the change
 * through EventInvoker and saves.
 */
using System.Collections.Generic;
using WELRIRIO;
using UnityEngine;

public class scLanguageChangeItem : MonoBehaviour
{
    public SystemLanguage MyLanguage;
    public GameObject Chosen;
}

public class scLanguageChanger : scSingleToneForMB<scLanguageChanger>
{
    [SerializeField]
    List<scLanguageChangeItem> items;
    public GameObject Content;

    public void Open()
    {
        Content.SetActiveSmart(true);

        scSingleToneForMB<scBackButtonStack>.Instance.PushBackbuttonAction(this, Close);

        Init(); 
    }

    public void Close()
    {
        Content.SetActiveSmart(false);
 
        scSingleToneForMB<scBackButtonStack>.Instance.PopTopAction_Ordered(this);
    }

    public void Init()
    {
        // Matches by casting the language enum to int and comparing it with the stored locale
        // number.
        items.VRunEach(v => v.Chosen.SetActiveSmart((int)v.MyLanguage == HDModel.StatusHolder<SaveData>.Instance.CurrentLocale));
    }

    public void ButtonPressed( scLanguageChangeItem chosen )
    {
        SingleTone<LocaleTable>.Instance.ChangeLanguage(chosen.MyLanguage);

        Init();

        SingleTone<EventInvoker>.Instance.Event_LanguageChanged(HDModel.StatusHolder<SaveData>.Instance.CurrentLanguage);

        HDModel.StatusHolder<SaveData>.Instance.SaveAllDataNow();
    }
}
