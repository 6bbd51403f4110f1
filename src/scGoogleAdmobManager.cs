using GoogleMobileAds.Api;
using UnityEngine;
using System;
using WELRIRIO;

public class scGoogleAdmobManager : scSingleToneForMB<scGoogleAdmobManager> {
    #region variables
    public string android_banner_id;
    public string ios_banner_id;
    public string android_interstitial_id;
    public string ios_interstitial_id;

    private BannerView bannerView;
    private InterstitialAd interstitialAd;
    #endregion

    public void Init(GoogleMobileAds.Api.AdSize sz) {
        RequestBannerAd(sz);
        RequestInterstitialAd();
    }

    private new void OnDestroy( ) {
        base.OnDestroy();
        HideBannerAd();
        if(bannerView != null)
            bannerView.Destroy();
    }

    public void HideBannerAd() {
        if(bannerView != null)
            bannerView.Hide();
    }

    public void RequestBannerAd(GoogleMobileAds.Api.AdSize sz) {
        string adUnitId = string.Empty;

#if UNITY_ANDROID
            adUnitId = android_banner_id;
#elif UNITY_IPHONE
        adUnitId = ios_banner_id;
#else
        adUnitId = android_banner_id;
#endif

        bannerView = new BannerView(adUnitId, sz, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    private void RequestInterstitialAd() {
        string adUnitId = string.Empty;
#if UNITY_ANDROID
        adUnitId = android_interstitial_id;
#elif UNITY_IPHONE
        adUnitId = ios_interstitial_id;
#else
        adUnitId = android_interstitial_id;
#endif

        this.interstitialAd = new InterstitialAd(adUnitId);

        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.OnAdLoaded += HandleOnLoadFinish;
        interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
        this.interstitialAd.LoadAd(request);
    }

    public bool InterstitialLoadFinished {
        get {
            return interstitialAd != null && interstitialAd.IsLoaded();
        }
    }

    public void HandleOnLoadFinish(object sender, EventArgs args) {
        if(InterstitialLoadFinished == false)
            RequestInterstitialAd();
    }

    public void HandleOnInterstitialAdClosed(object sender, EventArgs args) {
        print("HandleOnInterstitialAdClosed event received.");
        interstitialAd.Destroy();
        RequestInterstitialAd();
    }

    public void ShowBannerAd() {
        bannerView.Show();
    }

    public bool IsInterstialAdLoadFinished() {
        return interstitialAd.IsLoaded();
    }

    public void ShowInterstitialAd() {
        if(interstitialAd.IsLoaded() == false) {
            interstitialAd.Destroy();
            RequestInterstitialAd();
            return;
        }
        interstitialAd.Show();
    }
}
