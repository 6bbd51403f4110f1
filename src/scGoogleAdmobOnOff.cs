/*
 * Sets up AdMob when its object starts: it initializes the manager with a smart banner and waits
 * up to five seconds for the interstitial to load. It then shows or hides the banner according to
 * the saved banner-disabled setting. The background object behind the banner is active only while
 * banner ads are enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using WELRIRIO;
using HDModel;

public class scGoogleAdmobOnOff : scSingleToneForMB<scGoogleAdmobOnOff> {
    #region Variables
    [SerializeField]
    private Transform admobPositioner;

    [SerializeField]
    private GameObject admobBackground;
    [SerializeField]
    private Camera maincam;
    #endregion

    void Start() {
        mainloop().VPlay();
    }

    IEnumerator mainloop() {
        admobBackground.SetActiveSmart(false);
        var px_to_dp = 1.0f / (Screen.dpi / 160.0f);
        var width_dp = Screen.width * px_to_dp;
        var height_dp = Screen.height * px_to_dp;
        Vector3 screenPos = maincam.WorldToScreenPoint(admobPositioner.transform.position);

        screenPos.x *= px_to_dp;
        screenPos.y *= px_to_dp;
        scGoogleAdmobManager.Instance.Init(AdSize.SmartBanner);
        admobBackground.SetActiveSmart(!StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled);
        // Because of the five-second limit, the banner is shown or hidden even if the interstitial
        // never loads.
        CWait w = new CWait(5.0f);
        while(scGoogleAdmobManager.Instance.InterstitialLoadFinished == false && w.NotYet)
            yield return null;

        if(!StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled) {
            scGoogleAdmobManager.Instance.ShowBannerAd();
        } else {
            HideBanner();
        }
    }

    public void HideBanner() {
        scGoogleAdmobManager.Instance.HideBannerAd();
        admobBackground.SetActiveSmart(false);
    }
}
