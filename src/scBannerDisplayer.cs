/*
 * Shows either the in-house top banner or an AdMob interstitial, unless save data disables banner
 * ads. The AdMob path runs a coroutine kept in cc that waits for the interstitial to load and then
 * shows it. Starting a new coroutine first stops the one already in cc.
 */
using UnityEngine;
using WELRIRIO;
using System;
using System.Collections;
using System.Collections.Generic;
using HDModel;
using Model;

public class scBannerDisplayer : scSingleToneForMB<scBannerDisplayer> {
    CoroutineClass cc;

    public void ShowHoneyDewBanner( ) {
        if(StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled) {
            return;
        }
        scSingleToneForMB<scBannerTop>.Instance.Show();
    }

    /// <summary>
    /// Unlike ShowAdmobBanner, this ignores BannerAdvertisementDisabled and always starts the
    /// interstitial wait.
    /// </summary>
    public CoroutineClass ShowAdmobBannerSurpress() {
        cc.StopIfNotNull();
        cc = coroutine_admob().VPlay();
        return cc;
    }

    public CoroutineClass ShowAdmobBanner() {
        if(StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled) {
            return null;
        }
        cc.StopIfNotNull();
        cc = coroutine_admob().VPlay();
        return cc;
    }

    IEnumerator coroutine_admob( ) {
        while(scSingleToneForMB<scGoogleAdmobManager>.Instance.InterstitialLoadFinished == false)
            yield return null;
        scSingleToneForMB<scGoogleAdmobManager>.Instance.ShowInterstitialAd();
    }

    public void DisplayRandomBanner() {
        if(StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled) {
            return;
        }

        if(UnityEngine.Random.value > 0.5f)
            ShowHoneyDewBanner();
        else {
            ShowAdmobBanner();
        }
    }
}
