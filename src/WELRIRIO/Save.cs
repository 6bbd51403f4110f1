/*
 * Declares the save model. Save_Raw lists the persisted fields, mixing plain values, DateTimes,
 * lists and Save_SerializeObject subclasses such as CatInfo, RankingData and the purchase logs.
 * Save_SerializeObject is the contract each custom type implements: Serialize produces a string,
 * and DeserializeFrom rebuilds state from an object's text and reports success.
 * TestSerialSaveObject shows the pattern with two ints written as "i1/i2".
 */
using System.Collections.Generic;

namespace WELRIRIO {
	public class Save_Raw {
		/// SerializeObject Samples		
		public int test_save_int;
		public float test_save_float;
		public string test_save_string;
		public System.DateTime test_save_datetime;
		public bool test_save_boolean;
		public TestSerialSaveObject test_save_serialobj;

		public List<int> test_list_int;
		public List<TestSerialSaveObject> test_list_serialobj;

		public List<CatInfo> TotalCats;
		public ListSecValueInt32 PartyBuffUpgrades;
		public string SortFilters;
		public List<SlackMessageInstances> SlackSendings;
		public int CurrentLocale;
		public bool LocaleOverrided;
		public bool CheatFullEffect;
		public int CurrentTargetCatCount;
		public float FactoryAccumTimeSec;
		public int FactoryTodayReceivedCoin;
		public System.DateTime FactoryLastCoinRefreshDate;
		public int ReachedMaxBlockNumber;
		public int InventoryUpgradeLevel;
		public long TargetedCatSatiety;
		public bool TargetedCatAdoptionSucceeded;
		public System.DateTime TargetedCatUpdatedTime;
		public int TargetedCatRefID;

		public ListSecValueInt32 UpgradeState;
		public int TotalRewardedInsterstialShowed;
		public int TodayRewardedInsterstialShowed;
		public System.DateTime LastRewardedInsterstialShowed;
		public long TotalPlayedSeconds;
		public System.DateTime LastNickTime;
		public long LocalHiscore;
		public CatnameOverrided CatNames;
		public long SelectedCatInstanceID;
		public int CashUsingTimes;
		public int AdsShowingSucceededCount;
		public int OfferwallRewardReceivedCount;
		public int AdsShowingCount;
		public int CurrentUndoCount;

		public SlackLog TotalLog;

		public int PlayTimeCount;
		public int MoveCount;
		public int UndoCount;
		public int TotalCompletedMissionCount;
		public int TotalCatGachaCount;
		public float FieldScroller_Adder;
		public int TodaysCompletedMissionCount;
		public System.DateTime TodayMissionRefillTime;
		public int CurrentMissionRefID;
		public int CurrentMissionCount;
		public bool BannerAdvertisementDisabled;
		public string ClientUUID;
		public int ClientActionCount;
		public int ACMissmatchedCount;

		public List<ChoosenCat> StoreGachaChoosenCatList;

		public ListSecValueInt64 UserMoney;
		public bool SettingSFXOff;
		public bool SettingMusicOff;

		public int RunCount;
		////이 앱으로 지금까지 실행된 횟수.


		/// 객체
		public LimitedPurchased LimitedPurchaseLog;
		public PurchaseCooldown CooldownedPurchaseLog;

		public string TopRankings;

		public RankingData MyRankingFromServer;

		public List<int> MyLastSentScore;

		public string PlayData;
	}


	//세이브 대상은 다음처럼 재사용 가능하도록 구현해준다. 기본형식일경우 미리 선언된 SerializeObject 을 상속클래스로 만들어주자.

	public class TestSerialSaveObject : Save_SerializeObject
	{
		public int i1, i2;

		public TestSerialSaveObject()
		{

		}

		public override string Serialize()
		{
			return string.Concat(i1 ,"/" , i2);
		}
		public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
		{
			// The input must hold two slash-separated integers; an empty input resets both fields
			// to 0 and returns false.
			if (string.IsNullOrEmpty(o.ToString())) { i1 = 0; i2 = 0; return false; }
			var splitted_values = o.ToString().Split('/');
			i1 = System.Convert.ToInt32(splitted_values[0]);
			i2 = System.Convert.ToInt32(splitted_values[1]);
			return true;
		}
	}


	//SerializableObject가 가지는 추상메서드를 이하처럼 구현해 주는 상속클래스로 만들어주
	public abstract class Save_SerializeObject
	{
		public abstract string Serialize();
		public abstract bool DeserializeFrom(object o, string if_fail_use_this_data = "");
		protected Save_SerializeObject() { }
		/// <summary>
		/// Any code that turns one of these objects into a string gets the save text, with no
		/// separate Serialize call.
		/// </summary>
		public override string ToString()
		{
			return Serialize();
		}
	}
}
