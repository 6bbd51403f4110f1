/*
 * Adapts the static Unity Ads API to the AdsWrapper contract. Readiness is reported through
 * IsAvailable, and the outcome of a show comes through a result callback that sets mAdsState to
 * Success or Failed. IsAvailable also has a side effect: whenever it returns false it sets the
 * state to Failed, which AdsManager relies on when it picks a source.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

using AdsType = WELRIRIO.Defines.AdsType;
using AdsResultType = WELRIRIO.Defines.AdsResultType;

public class UnityAdsWrapper : AdsWrapper
{
	ShowOptions _ShowOpt = new ShowOptions ();

	public UnityAdsWrapper ()
	{		
	}

	public override void InitAds (string Version)
	{
		//한번만 불러도 될 것 같은데.
		if (!Advertisement.isInitialized) {
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
		
	
		mAdsType = AdsType.UnityAds;
		mAdsState = AdsResultType.Ready;
	}
	
	public override void ReLoad ()
	{
		// Reloading is done by calling Initialize again; IsLoading always reports false, so there
		// is no tracked loading phase.
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
	
	}
	
	public override bool IsAvailable ()
	{
		bool ret = false;
		if(Advertisement.IsReady()){
			switch(Advertisement.GetPlacementState()){          
			case PlacementState.NotAvailable:
			case PlacementState.Waiting:
				case PlacementState.NoFill:
					ret = false;
					mAdsState = AdsResultType.Failed;
				break;
			
			default : ret = true;
				break;
			}
		}else{
			//강제로 실패
			mAdsState = AdsResultType.Failed;
			return false;
		}
		return ret;
	}
	
	public override void onPause ()
	{
		
	}
	
	public override void onResume ()
	{
	
	}
	
	public override bool IsLoading()
	{		
		return false;
	}
	
	
	void OnResultCallBack (ShowResult result)
	{			
		
		if (result == ShowResult.Finished) {
			mAdsState = AdsResultType.Success;	
			// Only a finished view counts toward AdsManager's every-fifth-play switch; skipped or
			// failed views set Failed.
			m_playCount++;
		}else{
			mAdsState = AdsResultType.Failed;	
		}
		if (Advertisement.IsReady ()) {
			switch (Advertisement.GetPlacementState ()) {
			case PlacementState.NoFill:
				break;
			case PlacementState.Waiting:					
				Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
				break;         
			case PlacementState.NotAvailable:						
					break;					
				}
			} else {
				Advertisement.Initialize ("YOUR_OTHER_UNITY_ADS_GAME_ID", false);
			}
				
		
		
	}
	
	public override bool TryShow ()
	{			
		if (IsAvailable ()) {
			_ShowOpt.resultCallback = OnResultCallBack;
			// A null placement id shows the default placement.
			Advertisement.Show (null,_ShowOpt);	
			mAdsState = AdsResultType.Playing;
			return true;
		}
		
		return false;
	}

	public override string getName ()
	{
		return "UnityAds Wrapper";
	}
}
