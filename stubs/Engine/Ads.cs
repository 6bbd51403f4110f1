// Stands in for the ad SDKs (GoogleMobileAds.Api, UnityEngine.Advertisements, AppLovin, Model.HDOfferwall) and UniRx's IObservable/TimeInterval.
using System;
using UnityEngine;

// Ads load in a later frame; showing one pauses the application for EnginePlayer.AdSeconds (EnginePlayer.ShowFullScreenAd).
// Nothing is drawn: a line on the console says what shows.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }
    public class Reward : EventArgs { }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }
        internal static void ResetState() { instance = null; }

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            EnginePlayer.Later(() => {
                if (EnginePlayer.AdsFail) {
                    loaded = false;
                    if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
                    return;
                }
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        // Opens, pauses the application like a full-screen video, then rewards and closes.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            Console.WriteLine("[Ad] AdMob rewarded video (" + EnginePlayer.AdSeconds + " s)");
            // The reward fires before the close on every show here; with the AdMob SDK, a viewer
            // who closes the video early gets OnAdClosed without OnAdRewarded.
            EnginePlayer.ShowFullScreenAd(() => {
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }

    public class BannerView
    {
        bool visible;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        /// <summary>
        /// Loads nothing and raises no event here; the AdMob BannerView displays itself once its ad
        /// has loaded, without a call to Show.
        /// </summary>
        public void LoadAd(AdRequest request) { }
        public void Show() { if (!visible) Console.WriteLine("[Ad] AdMob banner shown"); visible = true; }
        public void Hide() { if (visible) Console.WriteLine("[Ad] AdMob banner hidden"); visible = false; }
        public void Destroy() { visible = false; }
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            EnginePlayer.Later(() => {
                if (destroyed || EnginePlayer.AdsFail) return;
                loaded = true;   // already true when OnAdLoaded fires
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[Ad] AdMob interstitial (" + EnginePlayer.AdSeconds + " s)");
            EnginePlayer.ShowFullScreenAd(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
        }

        public void Destroy() { loaded = false; destroyed = true; }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }
    public enum PlacementState { Ready, NotAvailable, Waiting, NoFill }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        internal static void ResetState() { isInitialized = false; }

        /// <summary>
        /// Marks the SDK ready at once, ignoring gameId and testMode; the Unity Ads SDK initializes
        /// asynchronously over the network.
        /// </summary>
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
        public static bool IsReady() { return isInitialized && !EnginePlayer.AdsFail; }
        // The callers ask only after IsReady() said true.
        public static PlacementState GetPlacementState() { return PlacementState.Ready; }

        public static void Show(string placementId, ShowOptions options)
        {
            Action<ShowResult> cb = options == null ? null : options.resultCallback;
            if (EnginePlayer.AdsFail) {
                EnginePlayer.Later(() => { if (cb != null) cb(ShowResult.Failed); });
                return;
            }
            Console.WriteLine("[Ad] Unity Ads video (" + EnginePlayer.AdSeconds + " s)");
            EnginePlayer.ShowFullScreenAd(() => { if (cb != null) cb(ShowResult.Finished); });
        }
    }
}

namespace UniRx
{
    /// <summary>
    /// Empty here: UniRx's IObservable&lt;T&gt; declares Subscribe, and its TimeInterval&lt;T&gt;
    /// carries Value and Interval.
    /// </summary>
    public interface IObservable<T> { }
    public struct TimeInterval<T> { }
}

namespace Model
{
    // The game's wrapper of the TNK and Tapjoy offerwalls: nothing opens, a line says what would.
    public static class HDOfferwall
    {
        public static void Init() { }
        public static void ShowTnk() { Console.WriteLine("[Offerwall] The TNK offerwall would open here."); }
        public static void ShowTapjoy() { Console.WriteLine("[Offerwall] The Tapjoy offerwall would open here."); }
    }
}

public static class AppLovin
{
    public static void InitializeSdk() { }
}
