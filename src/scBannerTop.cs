/*
 * Shows the top banner panel with one randomly chosen entry from Banners and registers Close with
 * the back-button stack. When the banner is clicked, it opens the URL of whichever entry is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;
using WELRIRIO;

public class scBannerTop : scSingleToneForMB<scBannerTop> {
    public GameObject Content;
    public List<scSingleBanner> Banners;

    public void Show() {
        Content.SetActiveSmart(true);

        if(scBackButtonStack.IsExistInstance)
            scBackButtonStack.Instance.PushBackbuttonAction(this, Close);

        IconClicked(Banners.VRandomElem());
    }

    public void Close() {
        Content.SetActiveSmart(false);
    }

    private new void OnDestroy( ) {
        base.OnDestroy();

        if(scBackButtonStack.IsExistInstance)
            scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    public void BannerClicked() {
        // Show leaves only the picked entry active, so Find returns that entry's URL.
        string url = Banners.Find(v => v.Content.activeSelf).URL;
        Application.OpenURL(url);
    }

    public void IconClicked(scSingleBanner s) {
        Banners.ForEach(v => {
            (v == s).IfTrue(()=> { v.Show(); }).Else(()=> { v.Close(); });
        });
    }
}
