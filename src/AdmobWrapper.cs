/*
 * Adapts the Google Mobile Ads rewarded-video singleton to the AdsWrapper state machine that
 * AdsManager polls. InitAds subscribes the event handlers and starts the first load. The handlers
 * then move mAdsState through Loading, Ready, Playing and Success or LoadingFailed, while
 * loadingFlag records whether a request is outstanding. AdsManager reads these states each frame,
 * calls TryShow to play and calls ReLoad to request the next ad.
 */
using UnityEngine;
using System;
using AdsType = WELRIRIO.Defines.AdsType;
using AdsResultType = WELRIRIO.Defines.AdsResultType;
using GoogleMobileAds.Api;

public class AdmobWrapper : AdsWrapper {

	private string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

	private RewardBasedVideoAd rewardBasedVideo;
	private bool loadingFlag;
	
	/// <summary>
	/// Set on the first load failure and never cleared, so only that first failure gets an
	/// automatic retry; later failures are reported as LoadingFailed.
	/// </summary>
	private bool Init;

	public AdmobWrapper()
	{
	}
	
	public override void InitAds(string Version)
		
	{
		
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;

		
		// RewardBasedVideo FailedToLoad Event
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		
		// RewardBasedVideo Opened Event
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		
		// RewardBasedVideo Started Event
		rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
		
		// RewardBasedVideo Rewarded Event
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		
		// RewardBasedVideo Closed Event
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		
		// RewardBasedVideo LeftApplication Event
		rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

		//강제로 로딩
		AdRequest request = new AdRequest.Builder().Build ();
		rewardBasedVideo.LoadAd (request, adUnitId);
		loadingFlag = true;
	
		// Starts the state at Loading rather than the base default of Ready, so AdsManager waits
		// for OnAdLoaded before showing.
		m_playCount = 0;
		mAdsType = AdsType.Admob;
		mAdsState = AdsResultType.Loading;
	}
	
	public override void ReLoad ()
	{
		LoadAD();
	}
	
	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		Debug.Log("TelviNo VideoLoaded");
		loadingFlag = false;
		mAdsState = AdsResultType.Ready;
	}
	
	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("TelviNo VideoFailedToLoad");
		loadingFlag = false;	
		if(!Init){	
			Init = true;
			LoadAD();
		}else{	
			// Besides the wrapper state, this writes AdsManager's shared result field, so
			// AdsManager.Instance must already be set.
			AdsManager.Instance.mAdsResultType = AdsResultType.Failed;	
			mAdsState = AdsResultType.LoadingFailed;
		}
	}
	
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
	}
	
	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
	}
	
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		Debug.Log("TelviNo VideoRewardSuccess");
		mAdsState = AdsResultType.Success;
		// Counted only on a reward; AdsManager switches sources when this count is a multiple of
		// five.
		m_playCount++;
	}
	
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		Debug.Log("TelviNo BasedVideoClosed");
		
		// Closing before the reward leaves the state at Playing, so a new ad is requested here;
		// after a reward, the reload is left to AdsManager's Success handling.
		if( mAdsState != AdsResultType.Success){
			LoadAD();
		}
	}
	
	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
	}
	
	public override bool IsLoading()
	{		
		return loadingFlag;
	}
	
	private void LoadAD()
	{
		AdRequest request =  new AdRequest.Builder ().Build();
		
		Debug.Log("TelviNo LoadAD : " + adUnitId);
		rewardBasedVideo.LoadAd (request, adUnitId);		
		loadingFlag = true;
		mAdsState = AdsResultType.Loading;
	}
	
	public override bool IsAvailable ()
	{
		return mAdsState == AdsResultType.Ready;
	}
	
	public override void onPause ()
	{
	}

	public override void onResume ()
	{
	}
	
	public override bool TryShow ()
	{
		Debug.Log("TelviNoTryShow");
		AdsManager.Instance.mAdsResultType = AdsResultType.None;
		mAdsState = AdsResultType.Playing;
		// Reports true without checking readiness, so callers check mAdsState or IsAvailable
		// first.
		rewardBasedVideo.Show ();
		
		return true;
	}

	public override string getName ()
	{
		return "Admob Wrapper";
	}
	

}
