/*
 * Chooses between two ad sources, an AdMob wrapper at index 0 and a Unity Ads wrapper at index 1,
 * and shows rewarded videos through whichever is current. ShowAd reacts to the current source's
 * state at the moment of the request. LateUpdate finishes the work by polling that state each
 * frame: it shows a deferred ad, gives up on a wait after 5 seconds, fires the caller's callback
 * on Success and switches sources after failures or every fifth counted play. Wrappers write
 * mAdsResultType back through the static Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AdsType = WELRIRIO.Defines.AdsType;
using AdsResultType = WELRIRIO.Defines.AdsResultType;

public class AdsManager : MonoBehaviour
{
	public delegate void AdsResultCallback(bool succeed);
	
	List<AdsWrapper> m_adsSources = null;
	
	AdsWrapper m_currentPlayingAds = null;  
	AdsResultCallback	m_currentCallback = null;

	private string Version = "0.1";
	private static AdsManager m_instance = null;
	
	//적재되어 있는 광고 컨트롤.
	private int AdsTypeInt = 0;
	public AdsResultType mAdsResultType;
	/// <summary>
	/// WaitLoading marks a show request made while the current source was Loading. LateUpdate shows
	/// the ad once the state turns Ready or, when WaitCooltime reaches 5 seconds, gives up by
	/// marking LoadingFailed.
	/// </summary>
	private float WaitCooltime = 0;
	private bool WaitLoading  = false;
	
	public static AdsManager Instance
	{
		get {
			return m_instance;
		}
	}

	void Start ()
	{
		m_instance = this;
		initSources();
	}

	void initSources()
	{
		try {
			m_adsSources = new List<AdsWrapper> ();
			m_adsSources.Add (new AdmobWrapper ());
			m_adsSources.Add (new UnityAdsWrapper ());
			for (int i = 0; i < m_adsSources.Count; i++) {
				m_adsSources [i].InitAds (Version);
			}
			
			// AdMob at index 0 is the first source. AdsTypeInt must stay equal to the index of
			// m_currentPlayingAds, because the toggles below flip it between 0 and 1.
			m_currentPlayingAds = m_adsSources [0];
			AdsTypeInt = 0;
		} catch (Exception e) {
			scSlackLogger.Instance.Send (e.ToString());
		}
	}
	
	/// <summary>
	/// Returns true when a show started or was deferred to LateUpdate, and false when nothing could
	/// be shown now; the callback is kept for LateUpdate, which invokes it with true on Success.
	/// </summary>
	public bool ShowAd(AdsResultCallback callback=null)
	{
		m_currentCallback = callback;
		
		//여기서 광고가 열리도록 함.
		if (m_currentPlayingAds != null) {
			//광고 사용이 가능하면. 여기서 무조건 광고를 시청하도록 해야함.
			
			switch (m_currentPlayingAds.mAdsState) {
				case AdsResultType.Ready:
					WaitLoading = false;				
					return m_currentPlayingAds.TryShow ();
				// Returns true without showing; repeated requests only restart the 5-second wait
				// and send no new load.
				case AdsResultType.Loading:					
				WaitCooltime = 0;
					WaitLoading = true;
					//열릴 때   함수는 단 한번만 불러지도록 한다.											
					//자꾸 누르면 로딩이 6초나 걸리기 때문							
					return true;
				//로딩이 실패 하면 집어 넣었다는 말임. 기타의 경우.
				case AdsResultType.Failed:
				case AdsResultType.LoadingFailed:	
					WaitLoading = false;				
					// The failed source is reloaded and the other one becomes current, e.g.
					// AdsTypeInt 0 becomes 1 and Unity Ads is tried at once.
					m_currentPlayingAds.ReLoad ();					
					//반대 쪽 으로 바꿔 줌							
					if(AdsTypeInt == 0){
						AdsTypeInt = 1;
					}else{
						AdsTypeInt = 0;
					}							
					m_currentPlayingAds = m_adsSources[AdsTypeInt];					
					if (m_currentPlayingAds.IsAvailable ()){						
						//광고를 계속 시청해 준다. 
						return m_currentPlayingAds.TryShow ();						
					}else{							
						//이쪽은 로딩중일 듯 함.
						if(m_currentPlayingAds.mAdsState == AdsResultType.Loading){
							WaitLoading = true;
							WaitCooltime = 0;
						}else{
							WaitLoading = false;
							m_currentPlayingAds.mAdsState =	AdsResultType.LoadingFailed;
							WaitCooltime = 0;
						}
					}
				break;
			}
		}
		
		return false;
	}
	
	void LateUpdate ()
	{
		if (m_currentPlayingAds != null) {
			switch (m_currentPlayingAds.mAdsType) {		
				case AdsType.Admob:
					switch (m_currentPlayingAds.mAdsState) {
						case AdsResultType.Ready:							
							if(WaitLoading){
								m_currentPlayingAds.TryShow();
								WaitLoading = false;
							}
							break;
						case AdsResultType.Loading:		
							if (WaitLoading) {
								WaitCooltime += Time.deltaTime;								
								if (WaitCooltime >= 5f) {								
									WaitLoading = false;
									m_currentPlayingAds.mAdsState = AdsResultType.LoadingFailed;
									WaitCooltime = 0;
								} 
							}
							break;
						case AdsResultType.Play:						
							break;
						case AdsResultType.Playing:							
							break;
						// ReLoad moves the state off Success, so the callback fires once per
						// reward.
						case AdsResultType.Success:
							if (m_currentCallback != null)
							{
								m_currentCallback (true);
							}
							WaitLoading = false;
							m_currentPlayingAds.ReLoad();
							
							// E.g. the fifth reward makes m_playCount 5, so the source switches
							// and the count is bumped to 6; the next switch comes at 10, four
							// rewards later.
							if ((m_currentPlayingAds.m_playCount % 5) == 0) {
								m_currentPlayingAds.m_playCount++;								
								if(AdsTypeInt == 0){
									AdsTypeInt = 1;
								}else{
									AdsTypeInt = 0;
								}							
								m_currentPlayingAds = m_adsSources[AdsTypeInt];
								// The target's state is forced to Ready before the check; Unity
								// Ads' IsAvailable can overwrite it with Failed, and then that
								// source is reloaded and AdMob becomes current again.
								m_currentPlayingAds.mAdsState = AdsResultType.Ready;
								if (!m_currentPlayingAds.IsAvailable ()){
									m_currentPlayingAds.ReLoad();									
									
									//반대쪽으로 토글				
									if(AdsTypeInt == 0){
										AdsTypeInt = 1;
									}else{
										AdsTypeInt = 0;
									}	
									m_currentPlayingAds = m_adsSources[AdsTypeInt];
								}								
							}
						break;
					}
				break;
				case AdsType.UnityAds:
					switch (m_currentPlayingAds.mAdsState) {
						case AdsResultType.Ready:
							if(WaitLoading){
								m_currentPlayingAds.TryShow();
								WaitLoading = false;
							}
							break;
						case AdsResultType.Loading:		
							if (WaitLoading) {
								WaitCooltime += Time.deltaTime;								
								if (WaitCooltime >= 5f) {								
									WaitLoading = false;
									m_currentPlayingAds.mAdsState = AdsResultType.LoadingFailed;
									WaitCooltime = 0;
								} 
							}
							break;
					
						case AdsResultType.Success:
							if (m_currentPlayingAds != null) {
								if (m_currentCallback != null)
									m_currentCallback (true);
							
								// Unity Ads is not reloaded after a reward; its state is set from
								// current availability, which also takes it off Success.
								if(m_currentPlayingAds.IsAvailable ()){
									m_currentPlayingAds.mAdsState = AdsResultType.Ready;	
								}else{
									m_currentPlayingAds.mAdsState = AdsResultType.Failed;	
								}	
								WaitLoading = false;
								if ((m_currentPlayingAds.m_playCount % 5) == 0) {
									m_currentPlayingAds.m_playCount++;									
									if(AdsTypeInt == 0){
										AdsTypeInt = 1;
									}else{
										AdsTypeInt = 0;
									}							
									m_currentPlayingAds = m_adsSources[AdsTypeInt];								
								}
							}
						break;
						case AdsResultType.Failed:
							WaitLoading = false;
							m_currentPlayingAds.ReLoad ();					
							//반대 쪽 으로 바꿔 줌							
							if(AdsTypeInt == 0){
								AdsTypeInt = 1;
							}else{
								AdsTypeInt = 0;
							}							
							m_currentPlayingAds = m_adsSources[AdsTypeInt];
							
							// AdMob reports available only in Ready, so an AdMob ad that is still
							// Loading is marked LoadingFailed here.
							if(m_currentPlayingAds.IsAvailable ()){
								m_currentPlayingAds.mAdsState = AdsResultType.Ready;
							}else{
								m_currentPlayingAds.mAdsState = AdsResultType.LoadingFailed;
							}
							
						break;

					}
				break;
			}
		}
	}
	
	public bool IsLoaded ()
	{
		if (m_currentPlayingAds != null) {
			return m_currentPlayingAds.IsAvailable ();
		}
		return false;
	}
	
	public void ShowButton ()
	{
	}
	
	void OnApplicationPause (bool pauseStatus)
	{
		if (m_currentPlayingAds != null) {
			if (pauseStatus) {
				m_currentPlayingAds.onPause ();
			} else {
				m_currentPlayingAds.onResume ();
			}
		}
	}
}
