/*
 * Rename dialog for a cat, keyed by RefID. Open prefills the input with the cat's current-language
 * name. WhenSubmit stores the name and closes. It then announces the stored name and redraws the
 * detail panel and the matching field cat's name label.
 */
using UnityEngine;
using System;
using HDModel;
using WELRIRIO;
using static WELRIRIO.Util;
using UnityObject = UnityEngine.Object;

public class scCatNameChanger : scSingleToneForMB<scCatNameChanger>
{
    public GameObject Content;

    [SerializeField] private UILabel lb_input;

    int currentcatid;


    public void WhenSubmit()
    {
        StatusHolder<SaveData>.Instance.CatNames.SetName(currentcatid, lb_input.text);
        Close();
        // The message reads the name back from save data, so it shows what was actually stored.
        scMessageNoty.Instance.MessageStart("ChatNameChangedTo".LocaleIt(StatusHolder<SaveData>.Instance.CatNames.GetNameCurrentLanguage(currentcatid)));
        // Without an argument, Refresh redraws the cat already shown in the detail panel.
        scCatDetailInfo.Instance.Refresh();
        // The field cat is matched by RefID and its name label refreshed.
        var item = scField.Instance.TotalCats_ClonedList.Find(v => v.RefID == currentcatid);
        item.NameRefresh();
    }

    public void Open(int refid)
    {
        currentcatid = refid;
        var cdr = RefTable.GetCat(currentcatid);
        Content.SetActiveSmart(true);
        scBackButtonStack.Instance.PushBackbuttonAction(this, Close);

        lb_input.text = cdr.CatNameForThisLanguage;
    }

    public void Close()
    {
        Content.SetActiveSmart(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }
}
