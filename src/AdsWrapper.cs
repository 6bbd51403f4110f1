using System;
using AdsType = WELRIRIO.Defines.AdsType;
using AdsResultType = WELRIRIO.Defines.AdsResultType;

///
///   광고 처리 연산 인터페이스
///
public abstract class AdsWrapper
{	
	public int	m_playCount = 0;		
	//광고의 타입.
	public AdsType mAdsType = AdsType.Admob;
	//광고의 상태를 저장 합니다.
	public AdsResultType mAdsState = AdsResultType.Ready;
	public int mFailedCount = 0;
	
	public int PlayCount
	{
		get{ return m_playCount;}
	}

	public abstract void InitAds(string Version);
	//지금 광고가 유저에게 제시될 수 있는지 여부를 리턴
	public abstract bool IsAvailable ();
	public abstract bool TryShow ();
	public abstract void onPause ();
	public abstract void onResume ();
	public abstract string getName();
	//현재 광고가 로딩 중인지 체크합니다.
	public abstract bool IsLoading();
	
	public abstract void ReLoad();
	
}
