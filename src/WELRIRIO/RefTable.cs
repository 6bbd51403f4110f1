/*
 * Collects the game's reference tables, each with a row class and a singleton model over its data
 * file, plus a static class of tuning values and static caches built from the loaded tables. Each
 * model creates its data file in loadDataFile and reads every row in parseData. InitCacheValues
 * must run after all models are parsed, because their FindAll calls see only rows already read. It
 * then fills the caches for cats, global keys and missions, the regeneration queue, the upgrade
 * and satiety lists and the two max levels, which the static lookups read.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using HDModel;
using static WELRIRIO.Defines;
using UnityEngine;
using System.Collections;
using static WELRIRIO.Util;


namespace WELRIRIO
{
	public partial class RefTable
	{
		/// <summary>
		/// Highest Index among the upgrade rows. It is set only by InitCacheValues.
		/// </summary>
		public static SecValueInt32 UpgradeMaxLevel;
		/// <summary>
		/// Highest Index among the home rows. It is set only by InitCacheValues.
		/// </summary>
		public static SecValueInt32 HomeMaxLevel;

		/// <summary>
		/// One entry per table, in the same order as the models returned by GetModelInstances.
		/// NumberOf equals the table count, 8.
		/// </summary>
		public enum RefTableNames {
			Cat,
			Scripts,
			GlobalReg,
			Store,
			Mission,
Upgrade,
Satiety,
Home,
			NumberOf
		}

		/// <summary>
		/// Fixed tuning values and switches. The const members are compiled into the code that uses
		/// them, while the static ones can be changed at run time.
		/// </summary>
		public class StubValues
		{
			public const       string TempNickName=@"임시닉네임";
            public const       int MaxCoinFactoryReceiveCount=10;
			public const      Defines.ResourceType PuzzleGainResource=Defines.ResourceType.Fish;
            public static int CoinFactoryRegenTime= 300;
			public static bool FollowChosenCat=false;
			public static bool ShowLocalHiscore=true;
			/// <summary>
			/// Equals 86400, the same value that NicknameChangeCooldown builds as 1 * 24 * 3600.
			/// </summary>
			public const       int TargetedCatRefreshTime=86400;
			public const       int RewardedInterstitalBannerRewardAmount=2;
			public const       int DailyMaxRewardedInterstialBanner=10;
			/// <summary>
			/// 5 * 60 evaluates to 300, the same figure as CoinFactoryRegenTime and
			/// WorldBossTicketDropCooldown.
			/// </summary>
			public const       int RewardedInterstitalBannerCooldown=5 * 60;
			public const       int NicknameChangeCooldown=1 * 24 * 3600;
			public static bool LaserEffectWhenPuzzle=false;
            public static bool StarEffectWhenPuzzle=false;
            public static bool StarEffectBasic=false;
			public const       int CatTraceCamLimitMin=5;
			public const       int MinXdistCam=350;
			public const       int XDistIncreasePerCat=50;
			public const       int CatTraceCamLimitMax=20;
			public const       float CatScrollDelay=3;
			public const decimal CatLineFullCollectBuffAmount=5;
			public const      float ButtonHideWaitTime=30.0f;			
			public const      int BeginCatCoin=200;
			public const      int MaxUndoCount=1;
			public static bool PuzzleBlockSameMoveSpd=false;
			public static bool ScoreAnimation=false;
			public static bool BlockCombineLargerAnimation=true;
			public static bool BlockCombineCameraShake = false;
			public static bool BlockCreateAnimation = false;
			public static bool ScoreText = false;
			public const      float LaserHeadScalerPow = 0.25f;             //구분선의 높이가 성장에 따라 커지는 것이 파워 곡선의 지수다.//
			public const      int MaxLaserHeadScore=512;
			/// <summary>
			/// Both ranking intervals are TimeSpan statics rather than consts, since C# allows no
			/// TimeSpan constant.
			/// </summary>
			public static TimeSpan RankingRefreshTime=TimeSpan.FromMinutes(11);
			public static TimeSpan RankingRefreshMinTime=TimeSpan.FromMinutes(30);
			public const      float CatAnimationSpeed= 0.5f;
			public const 	  float CatMoveSpeedRatio= 0.5f;
			public const 	  int DailyMissionMax= 3;
			public const      int ACatRefreshTime = 1440;
			public const      int CatGachaPrice=200;
			public const      int UndoPrice=5;
			public const      float FieldCatMoveWaitMin=3;
			public const      float FieldCatMoveWaitRandom=7;
			public const      float CatActionProb=0.6f;
			public static int LoopPlayWaitSec = 3;
			public static bool EnableTouchWhenNotEnoughGold=false;
			public const      int SlackSendTimeFor2048Play=10;
			public const      int SlackSendTimeForCatGacha=5;
			public const      int SlackSendTimeForMissionClear=5;
			public const      int SlackSendTimeForRewardAdShowingCompleted=5;
			public const      int SlackSendTimeForCashPurchase=5;
			public const      int SlackSendTimeForOfferwallCompleted=5;
			public const      float PuzzleBlockMoveTime = 0.08f;
			public const      int PuzzleBlockLerp = 4;

			public const decimal TouchExpRatio=1m;		//게임의 성장 속도를 리셋하고 늘리며 줄일 수 있다.//
			public const    int BossTicketConsume=5;
			public const    int TowerKeyConsume=5;
			public const    int TouchPrice=10;
			public const    float WorldBossTicketDropPercent=10;	//10퍼의 확률로 티켓 드랍.//
			public const    int WorldBossTicketDropCooldown=5 * 60;
            public static int MaxBossTickets=50;
            public static int MaxTowerKeys = 50;
			/// <summary>
			/// FromSeconds(30*60) gives a 30-minute span, the same as TowerKeyRegenTime.
			/// </summary>
			public static TimeSpan BossTicketRegenTime=TimeSpan.FromSeconds(30*60);
			public static TimeSpan TowerKeyRegenTime=TimeSpan.FromSeconds(30 * 60);

            public const int RelicsGachaPrice=1000;
			public const float AutoclickDelay=5;
			public const int PerfectClearStageSkipAmount=1;
			public const int MaxNicknameLength=10;

			public const int BattleMagicstoneByAdsLimit = 10;
			public const int BattleMagicstoneByAdsCooldown = 30;
			public const int MinBattleMagicstoneByAds = 20;
			public const int MaxBattleMagicstoneByAds = 20;

			public const int TownHerogenByAds = 600;
			public const int TownHerogenByAdsLimit = 10;
			public const int TownHerogenByAdsCooldown = 30;

			public const int LogWhenTotalGainIsOver = 10000;
			public const int Truncate_LogWhenTotalGainIsOver = 50;

			public const int MaxDifficulty = 9;
            public const int                    StartBossTicket      =50;
            public const int                    StartTowerKey        =50;
            public const int                    WorldOpenHeroGenCount=20;
            public const int                    UpgradeOpenHeroGenCount = 40;
            public const int                    EquipmentOpenHeroGenCount=80;
            public const int                    RuneOpenHeroGenCount =150;
            public const int                    TowerOpenClearStageIndex = 19;
            public const int                    BossOpenClearStageIndex = 39;
            /// <summary>
            /// Written as 60-1 and 80-1, these hold 59 and 79, following the 19 and 39 above.
            /// </summary>
            public const int                    BossEquipmentClearStageIndex = 60-1;
            public const int                    BossRuneClearStageIndex      = 80 - 1;
            public const int                    ShowTooltipForTownScreen_RunCount = int.MaxValue;
            public const int                    ShowTooltipForWorldScreen_RunCount = int.MaxValue;

			public const int                    WeaponPrice = 500;
			public const int                    RunePrice = 500;

			public const int BuffStatAmount = 30;

			/// <summary>
			/// A three-element array holding 0, 3 and 5, so only indexes 0 to 2 are valid.
			/// </summary>
			public static int[] EvoLevelAdderMax = new int[]{
				0,3,5,
			};

			public static int RuneAtkRatioForPlayer = 500;
            public static int RuneHPRatioForPlayer = 500;
            public static int RuneAtkRatioForEnemy = 100;
            public static int RuneHPRatioForEnemy = 100;
            public static int WeaponAtkRatioForPlayer = 500;
            public static int ShieldHPRatioForPlayer = 500;
            public static int WeaponAtkRatioForEnemy = 100;
            public static int ShieldHPRatioForEnemy = 100;


            public const int                    HpHeroAgroPercent=100;
            public const int                    StrHeroDamageReducePercent=10;
            public const int                    AgiHeroAspdPercent=10;
      		public const int                    AgiHeroDoubleAttackPercent=20;
            public const int                    IntHeroDmgPercent=10;
            public const int                    HpHeroLifePercent=15;
            public const int                    MaxStrHeroPassiveBuffCount=3;
            public const int                    MaxAgiHeroPassiveBuffCount=3;
            public const int                    MaxIntHeroPassiveBuffCount=3;
            public const int                    MaxHpHeroPassiveBuffCount=3;
           	public const int                    AllTypeAtkPercent=30;
            public const int                    AllTypeLifePercent=30;
			public const float FastCombineMoveTime=0.3f;
			public static int StageClearSlackSendTerm = 99;
			public static int BossLoopWaitTime = 4;
			public static int HeroStockWithTutorialStart=20;
			public static int AutoSaveDelay=30;

			public static 	int MinHeroGachaLevel=5;
			public static 	int MinEquipGachaLevel=5;
			public static 	int MinRuneGachaLevel= 5;

			public const float SoulstoneCooldownMin = 50;
			public const float SoulstoneCooldownMax = 100; 
			public const float SoulstoneDropPercentageNormal = 5; 
			public const float SoulstoneDropPercentageBoss = 20;  
			public const int ChallangeTowerSuccessFullCount = 5;
			public static bool ShowBattleDamageShort = true;

			/// <summary>
			/// Separate from BattleSpeedRatioWorking, though both hold the same five values, 1 to 4
			/// and 200. Changing one list does not change the other.
			/// </summary>
			public static List<float> BattleSpeedRatioShowing = new List<float>(){
            	1.0f,2.0f,3.0f,4.0f,200.0f
            };

            public static List<float> BattleSpeedRatioWorking = new List<float>() {
            	1.0f,2.0f,3.0f,4.0f,200.0f
            };
            
			public const decimal AttributesDamageAdvantage=200M;
			public const decimal AttributesDefenseAdvantage=50M;


			/// <summary>
			/// Adds a pool count for each listed sound into the caller's dictionary. Dictionary.Add
			/// throws on a key that is already present, so the dictionary passed in must not
			/// already hold any of these sounds, and a second call on the same dictionary throws.
			/// </summary>
			public static void ConfigSoundpool(Dictionary<eSOUND, int> pools)
            {
                pools.Add(eSOUND.Boss_Hit, 5);
                pools.Add(eSOUND.UI_BuySuccess, 3);
                pools.Add(eSOUND.Item_CoinGet, 7);
                pools.Add(eSOUND.Item_HeartCreated, 7);
                pools.Add(eSOUND.Item_HeartGet, 7);
                pools.Add(eSOUND.Item_PowerRegened, 7);
                pools.Add(eSOUND.Lilith_ChantStrike1, 3);
                pools.Add(eSOUND.Lilith_ChantStrike2, 3);
                pools.Add(eSOUND.Lilith_ChantStrike3, 3);
                pools.Add(eSOUND.Lilith_ChantStrike4, 3);
                pools.Add(eSOUND.Lilith_ChantStrike5, 3);
                pools.Add(eSOUND.Lilith_ChantStrike6, 3);
                pools.Add(eSOUND.UI_buttonClick, 3);
                
            }
		}

		/// <summary>
		/// One cat definition read from Data/Cat. Index is the file row position, while RefID is
		/// the key the InitCacheValues cache and GetCat use.
		/// </summary>
		public class CatDataRow {
			public SecValueInt32 Index;
			public SecValueInt32 RefID;
			public string prefabName;
			public string prefabSkin;
			public SecValueInt32 Rating;
			public SecValueInt32 Gotcha;
			public SecValueInt32 N1;
			public SecValueInt32 N2;
			public SecValueInt32 N3;
			public SecValueInt32 N4;
			public SecValueInt32 N4_Add;
			public Defines.CharacterDirection direction;
			public Defines.PuzzleMoveDirection EffectDirection;

			/// <summary>
			/// Resolves the display name by RefID through the saved per-language cat names, not
			/// from this table.
			/// </summary>
			public string CatNameForThisLanguage {
				get
				{
					return StatusHolder<SaveData>.Instance.CatNames.GetNameCurrentLanguage(RefID.Value);
				}
			}

			/// <summary>
			/// Adds the base bonus N4 to N4_Add for each level above 1, divided by 1000. With N4 =
			/// 5, N4_Add = 250 and level 3, the result is 5 + 250*2/1000 = 5.5. At level 1 only N4
			/// remains, and level 0 would subtract.
			/// </summary>
			public decimal AddScorePercentage(int level)
			{
				decimal levelBonus=((decimal)N4_Add.Value*(level-1))/1000.0m;
				decimal baseBonus=N4.Value;
				return baseBonus+levelBonus;
			}

			/// <summary>
			/// CountOf, set when N1 is 0, uses the key CatAbility, and any real direction uses
			/// CatAbility_Dir. The direction text, N2, N3 and the percentage go to LocaleIt as
			/// arguments. The format ##.00 prints 5.5 as 5.50 and 0.5 as .50, since # drops a
			/// leading zero.
			/// </summary>
			public string CatAbilityForThisLanguage(int level) {
				string str=string.Empty;
				switch(EffectDirection)
				{
				case Defines.PuzzleMoveDirection.CountOf:{
					str="CatAbility";					
				}									
				break;
				default:{
					str="CatAbility_Dir";					
				}									
				break;
				}
				return str.LocaleIt(
					SingleTone<GameSystem>.Instance.PuzzleDirectionToStr(EffectDirection),
					N2.Value,
					N3.Value,
					AddScorePercentage(level).ToString("##.00")
				);
			}
			/// <summary>
			/// Level-up variant. It makes the same key choice with the _ForLevelUp suffix and
			/// passes the percentages at both level_begin and level_after.
			/// </summary>
			public string CatAbilityForThisLanguage(int level_begin,int level_after) {
				string str=string.Empty;
				switch(EffectDirection)
				{
				case Defines.PuzzleMoveDirection.CountOf:{
					str="CatAbility_ForLevelUp";					
				}									
				break;
				default:{
					str="CatAbility_Dir_ForLevelUp";					
				}									
				break;
				}
				return str.LocaleIt(
					SingleTone<GameSystem>.Instance.PuzzleDirectionToStr(EffectDirection),
					N2.Value,
					N3.Value,
					AddScorePercentage(level_begin).ToString("##.00"),
					AddScorePercentage(level_after).ToString("##.00")
				);
			}


			/// <summary>
			/// Index is the row position that CatData.readRow has already read from the row and
			/// passes in.
			/// </summary>
			public CatDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}

			/// <summary>
			/// Fields are read in file column order, so reordering these lines shifts every later
			/// column.
			/// </summary>
			private void ReadFromReader(DataFile.RowReader reader) {
				this.RefID = SecValueInt32.Single(reader.getInt());
				this.prefabName = reader.getString();
				this.prefabSkin = reader.getString();
				this.Rating = SecValueInt32.Single(reader.getInt());
				this.Gotcha = SecValueInt32.Single(reader.getInt());
				this.N1 = SecValueInt32.Single(reader.getInt());
				this.N2 = SecValueInt32.Single(reader.getInt());
				this.N3 = SecValueInt32.Single(reader.getInt());
				this.N4 = SecValueInt32.Single(reader.getInt());
				this.N4_Add = SecValueInt32.Single(reader.getInt());
				// Facing always starts to the right, since no column sets it.
				this.direction=CharacterDirection.ToRight;
				// N1 codes the effect direction: 0 none (CountOf), 1 left, 2 right, 3 up, 4 down.
				// Any other value leaves EffectDirection at its default.
				switch(this.N1.Value)
				{
				case 0:
					this.EffectDirection=PuzzleMoveDirection.CountOf;
					break;
				case 1:
					this.EffectDirection=PuzzleMoveDirection.Left;
					break;
				case 2:
					this.EffectDirection=PuzzleMoveDirection.Right;
					break;
				case 3:
					this.EffectDirection=PuzzleMoveDirection.Up;
					break;
				case 4:
					this.EffectDirection=PuzzleMoveDirection.Down;
					break;
				}
			}
		}
		/// <summary>
		/// Singleton model over CatData. loadDataFile must run before any other member, since it
		/// creates m_data. parseData then reads up to the last row so that Find, FindAll and Count
		/// see the whole table.
		/// </summary>
		public class CatModel : ModelBase<CatModel> {
			CatData m_data;
			override public IEnumerator loadDataFile() {
				m_data = new CatData();
				m_data.LoadData();
				yield break;
			}
			/// <summary>
			/// gotoRow(Length-1) advances to the final row, letting readRow append every row in
			/// order.
			/// </summary>
			override public IEnumerator parseData() {
				m_data.gotoRow(m_data.Length-1);
				yield break;
			}

			/// <summary>
			/// Lazy lookup by row position. It returns null for positions at or past the file
			/// length.
			/// </summary>
			public CatDataRow Get(int idx) {
				return m_data.GetData(idx);
			}

			public CatDataRow Find(DelegateParam<bool, CatDataRow> deter)
			{
				return m_data.Find(deter);
			}

			public int Count
			{
				get{ return m_data.Count;}
			}

			public List<CatDataRow> FindAll(DelegateParam<bool, CatDataRow> deter)
			{
				return m_data.FindAll(deter);
			}

			public void Add(CatDataRow data)
			{
				m_data.Add(data);
			}

		}

		/// <summary>
		/// Must run after every model's parseData, because each FindAll here sees only parsed rows.
		/// Dictionary.Add throws on a repeated key, so duplicate cat RefIDs or global key names
		/// stop the whole build.
		/// </summary>
		public static void InitCacheValues()
		{
			m_cats=new Dictionary<int, CatDataRow>();
			CatModel.Instance.FindAll(
				v=>true
			).VRunEach(
				v=>m_cats.Add(v.RefID.Value,v)
			);

			m_globalregs=new Dictionary <string, GlobalRegDataRow> ();
			GlobalRegModel.Instance.FindAll(
				v=>true
			).VRunEach(
				v=>m_globalregs.Add(v.KeyName,v)
			);


            // Keyed by Index, the row position, unlike the cats, which are keyed by RefID.
            m_missions=new Dictionary<int, MissionDataRow>();
            MissionModel.Instance.FindAll(
                v => true
            ).VRunEach(
                v => m_missions.Add(v.Index.Value, v)
            );
      
            m_regenQueueNumber = new List<int>();
            
            // Holds (number, weight) pairs taken from GlobalReg keys such as RegenProb4. The text
            // after RegenProb is parsed as the number and the row's ValueInt becomes v2, so a row
            // named RegenProb4 with 10 gives (4, 10). A suffix that fails to parse gives 0.
            var probmap=new List<Struct<int,int>>();
            
            GlobalRegModel.Instance.FindAll(
                v=>v.KeyName.StartsWith("RegenProb")
            ).ForEach(v=>{
                int probstrength=0;
                int.TryParse(v.KeyName.Replace("RegenProb", string.Empty),out probstrength);
                probmap.Add(Util.MakeTuple(probstrength,v.ValueInt.Value));
            });
            
            // Draws 1000 entries once, choosing each with v2 as the distribution selector and
            // storing its v1. GetNextRegenNumber replays this fixed queue.
            for(int j=0;j<1000;++j) {
                m_regenQueueNumber.Add(probmap.VGetRandomElem_FollowDistributed(v => v.v2).v1);
            }
		
			var upgrades=UpgradeModel.Instance.FindAll(v=>true);

			// Sorts by Index and takes the last row, so the largest upgrade index becomes
			// UpgradeMaxLevel.
			var maxBonusLevel=upgrades.VSort(v=>v.Index.Value).GetLast().Index.Value;
			UpgradeMaxLevel=SecValueInt32.Single(maxBonusLevel);

			mUpgrades = new List<UpgradeDataRow>();
			foreach(var i in upgrades)
			{
				// Puts each row at the position given by its Index, so GetSatietyPointForNumber
				// can index mUpgrades by level.
				mUpgrades.ReplaceAtSurpress(i.Index.Value,i);
			}

			SatietyList=new List<SecValueInt64>();
			// Copies only each row's Need and then sorts by Value, so CatSatiety reads the needs
			// in sorted order, not file order.
			SatietyModel.Instance.FindAll(v=>true).VCopyTo(SatietyList,v=>v.Need);
			SatietyList.VSort(v=>v.Value);


			// Largest home Index, found the same way as UpgradeMaxLevel.
			HomeMaxLevel=SecValueInt32.Single(HomeModel.Instance.FindAll(v=>true).VSort(v=>v.Index.Value).GetLast().Index.Value);
		}

		/// <summary>
		/// Looks up the upgrade row for the level, then the amount stored for the given tile
		/// number. A number that is not one of the 17 powers of two from 2 to 131072 reads as 0
		/// through UpgradeDataRow.Get.
		/// </summary>
		public static int GetSatietyPointForNumber(int level,int number) {

			UpgradeDataRow upgrade=mUpgrades.GetValue(level);
			return upgrade.Get(number);
		}

        /// <summary>
        /// Position of the next entry to hand out from m_regenQueueNumber, shared by all callers.
        /// </summary>
        static int CurrentQueueIndex;
        static List<int> m_regenQueueNumber;
        /// <summary>
        /// Hands out the queued number and moves on, wrapping with a modulo. After the entry at 999
        /// the index becomes 1000 % 1000 = 0, so the same 1000-number sequence repeats.
        /// </summary>
        public static int GetNextRegenNumber()
        {
            int num = m_regenQueueNumber.GetValue(CurrentQueueIndex++);
            CurrentQueueIndex %= m_regenQueueNumber.Count;
            return num;

        }


		/// <summary>
		/// Upgrade rows placed by Index, filled in InitCacheValues.
		/// </summary>
		private static List<UpgradeDataRow> mUpgrades=null;
		static List<SecValueInt64> SatietyList;
		static Dictionary<int,MissionDataRow> m_missions;
		
		static Dictionary<string,GlobalRegDataRow> m_globalregs;
		static Dictionary<int, CatDataRow> m_cats;
		/// <summary>
		/// Cache lookup by mission Index that returns null when the mission is not present.
		/// </summary>
		public static MissionDataRow GetMission(int refid) {
			return m_missions.GetValue(refid, null);
		}
		/// <summary>
		/// Looks up by RefID, not by file row position, and returns null when not present.
		/// </summary>
		public static CatDataRow GetCat(int refid) {
			return m_cats.GetValue(refid, null);
		}
        
        /// <summary>
        /// 0 is passed as the GetSmart fallback for a key with no row. GetGlobalRegStr does the
        /// same with an empty string.
        /// </summary>
        public static int GetGlobalRegInt(string key){
           return m_globalregs.GetValue(key).GetSmart(v=>v.ValueInt.Value,0);
        }
    
        public static string GetGlobalRegStr(string key){
           return m_globalregs.GetValue(key).GetSmart(v=>v.ValueStr,string.Empty);
        }

		/// <summary>
		/// Wraps time around the sorted need list, so with 5 entries a time of 7 reads index 2.
		/// </summary>
		public static long CatSatiety(int time)
		{
			return SatietyList[time%SatietyList.Count].Value;
		}

		/// <summary>
		/// Uses the row whose Index equals level. When no such row exists, the Size of the level 0
		/// row is returned instead.
		/// </summary>
		public static int CurrentMaxInventory(int level) {
			RefTable.HomeDataRow row=HomeModel.Instance.Find(v=>v.Index.Value==level);
			if(row==null)
			{
				row=HomeModel.Instance.Find(v=>v.Index.Value == 0);
			}
			return row.Size.Value;
		}

		/// <summary>
		/// A level with no row, such as one past HomeMaxLevel, yields a price of 0.
		/// </summary>
		public static int CurrentInventoryUpgradePrice(int level) {   
			RefTable.HomeDataRow row=HomeModel.Instance.Find(v=>v.Index.Value==level);
			if(row==null)
				return 0;
			return row.Price.Value;
		}
        
        /// <summary>
        /// One localized text entry. The strings read from the file go into table by language, and
        /// Key names the entry.
        /// </summary>
        public class ScriptsDataRow {
        	public SecValueInt32 Index;
			public string Key;
			public string Kor;
			public string Eng;
			public string Jpn;
			public string Chi_Simplefied;
			public string Chi_Traditional;
			Dictionary<SystemLanguage,string> table;
			public ScriptsDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}
			/// <summary>
			/// Returns the text for the requested language. Any language outside the five loaded,
			/// French for example, gets the English text.
			/// </summary>
			public string GetString(SystemLanguage l)
			{
				string ret=string.Empty;
				if(table.TryGetValue(l,out ret))
				{
					return ret;
				}
				else
				{
					return table[SystemLanguage.English];
				}
			}

            /// <summary>
            /// Column order is key, then Korean, English, Japanese, simplified Chinese and
            /// traditional Chinese. table is recreated here, so each row holds its own five
            /// entries.
            /// </summary>
            private void ReadFromReader(DataFile.RowReader reader) {
            	table=new Dictionary<SystemLanguage, string>();
				this.Key =  reader.getString();
				table.Add(SystemLanguage.Korean, reader.getString());
				table.Add(SystemLanguage.English, reader.getString());
				table.Add(SystemLanguage.Japanese, reader.getString());
				table.Add(SystemLanguage.ChineseSimplified, reader.getString());
				table.Add(SystemLanguage.ChineseTraditional, reader.getString());
            }
        }
        /// <summary>
        /// Singleton model over ScriptsData, following the same load-then-parse order as CatModel.
        /// </summary>
        public class ScriptsModel : ModelBase<ScriptsModel> {
            ScriptsData m_data;
            override public IEnumerator loadDataFile() {
                m_data = new ScriptsData();
                m_data.LoadData();
                yield break;
            }
            override public IEnumerator parseData() {
                m_data.gotoRow(m_data.Length-1);
                yield break;
            }
			public ScriptsDataRow Get(int idx) {
				return m_data.GetData(idx);
			}
			public ScriptsDataRow Find(DelegateParam<bool, ScriptsDataRow> deter)
			{
				return m_data.Find(deter);
			}
			public int Count
			{
				get{ return m_data.Count;}
			}
			public List<ScriptsDataRow> FindAll(DelegateParam<bool, ScriptsDataRow> deter)
			{
				return m_data.FindAll(deter);
			}
			public void Add(ScriptsDataRow data)
			{
				m_data.Add(data);
			}
        }
        
        /// <summary>
        /// A named global setting that carries both an int and a string value. InitCacheValues keys
        /// it by KeyName.
        /// </summary>
        public class GlobalRegDataRow {
        	public SecValueInt32 Index;
			public string KeyName;
			public SecValueInt32 ValueInt;
			public string ValueStr;
			public GlobalRegDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}
            private void ReadFromReader(DataFile.RowReader reader) {
				this.KeyName = reader.getString();
				this.ValueInt = SecValueInt32.Single(reader.getInt());
				this.ValueStr = reader.getString();
				// A fourth column is read but not kept, so the read still consumes it from the
				// row.
				reader.getString();
            }
        }
        /// <summary>
        /// Singleton model over GlobalRegData. parseData reads all rows, so the RegenProb scan and
        /// the key cache in InitCacheValues see every entry.
        /// </summary>
        public class GlobalRegModel : ModelBase<GlobalRegModel> {
            GlobalRegData m_data;
            override public IEnumerator loadDataFile() {
                m_data = new GlobalRegData();
                m_data.LoadData();
                yield break;
            }
            override public IEnumerator parseData() {
                m_data.gotoRow(m_data.Length-1);
                yield break;
            }
			public GlobalRegDataRow Get(int idx) {
				return m_data.GetData(idx);
			}
			public GlobalRegDataRow Find(DelegateParam<bool, GlobalRegDataRow> deter)
			{
				return m_data.Find(deter);
			}
			public int Count
			{
				get{ return m_data.Count;}
			}
			public List<GlobalRegDataRow> FindAll(DelegateParam<bool, GlobalRegDataRow> deter)
			{
				return m_data.FindAll(deter);
			}
			public void Add(GlobalRegDataRow data)
			{
				m_data.Add(data);
			}
        }

        /// <summary>
        /// A shop entry read from Data/Store, granting up to four goods.
        /// </summary>
        public class StoreDataRow {
            
            /// <summary>
            /// One granted good, made of its type and amount.
            /// </summary>
            public class SingleGood{
                public Defines.StoreGoodsType Type;
                public SecValueInt32 Amount;
                public SingleGood(StoreGoodsType t,int amount){
                    Type=t;
                    Amount=SecValueInt32.Single(amount);
                }
            }
            
        	public SecValueInt32 Index;
			public string UniqueIndex;
			public string TabName;
			public string InAppCode;
			public string Name;
			public string IconName;
			SecValueInt32 _pricetype;
			/// <summary>
			/// The cooldown is stored in minutes, so a column value of 90 gives 1 hour 30 minutes.
			/// </summary>
			public TimeSpan Cooldown
			{
				get
				{
					return TimeSpan.FromMinutes(_cooldownMins.Value);
				}
			}
			/// <summary>
			/// The price type column is kept as an int and cast to the enum each time it is read.
			/// </summary>
			public Defines.StorePriceType PriceType
			{
				get{
					return (Defines.StorePriceType)_pricetype.Value;
				}
			}
			
			public SecValueInt32 PriceAmount;
			public SecValueInt32 MaxBuyCount;
			SecValueInt32 _cooldownMins;
			public SecValueInt32 DiscountPercent;
			public List<SingleGood> Goods;
			public StoreDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}
            /// <summary>
            /// Columns come as tab name, unique index, in-app code, name, icon, price type, price,
            /// max buy count, cooldown minutes, discount, then four type and amount pairs.
            /// UniqueIndex is read after TabName even though it is declared before it.
            /// </summary>
            private void ReadFromReader(DataFile.RowReader reader) {
				Goods=new List<SingleGood>();
				this.TabName = reader.getString();
				this.UniqueIndex = reader.getString();
				this.InAppCode = reader.getString();
				this.Name = reader.getString();
				this.IconName = reader.getString();
                this._pricetype = SecValueInt32.Single(reader.getInt());
				this.PriceAmount = SecValueInt32.Single(reader.getInt());
				this.MaxBuyCount = SecValueInt32.Single(reader.getInt());
				this._cooldownMins = SecValueInt32.Single(reader.getInt());
				this.DiscountPercent = SecValueInt32.Single(reader.getInt());
                
                // Both values of every slot are read even when the slot is unused, so all of the
                // slot columns are consumed. Slots of type None are left out, so Goods holds 0 to
                // 4 entries.
                for(int i=0;i<4;++i)
                {
                	var gt=(Defines.StoreGoodsType)reader.getInt();
                	var ga=reader.getInt();
                	if(gt!=StoreGoodsType.None)
                	{
                		Goods.Add(new SingleGood(gt,ga));
                	}
                }
            }
        }
        /// <summary>
        /// Singleton model over StoreData, loaded and parsed the same way as the other models.
        /// </summary>
        public class StoreModel : ModelBase<StoreModel> {
            StoreData m_data;
            override public IEnumerator loadDataFile() {
                m_data = new StoreData();
                m_data.LoadData();
                yield break;
            }
            override public IEnumerator parseData() {
                m_data.gotoRow(m_data.Length-1);
                yield break;
            }
			public StoreDataRow Get(int idx) {
				return m_data.GetData(idx);
			}
			public StoreDataRow Find(DelegateParam<bool, StoreDataRow> deter)
			{
				return m_data.Find(deter);
			}
			public int Count
			{
				get{ return m_data.Count;}
			}
			public List<StoreDataRow> FindAll(DelegateParam<bool, StoreDataRow> deter)
			{
				return m_data.FindAll(deter);
			}
			public void Add(StoreDataRow data)
			{
				m_data.Add(data);
			}
        }
        /// <summary>
        /// A mission definition holding a type code MissionType, a target count N and a Reward.
        /// </summary>
        public class MissionDataRow {
        	public SecValueInt32 Index;
			public SecValueInt32 MissionType;
			public SecValueInt32 N;
			public SecValueInt32 Reward;
			public MissionDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}
			private void ReadFromReader(DataFile.RowReader reader) {
				this.MissionType = SecValueInt32.Single(reader.getInt());
				this.N = SecValueInt32.Single(reader.getInt());
				this.Reward = SecValueInt32.Single(reader.getInt());
			}

			/// <summary>
			/// Joins the detail text, the progress as (current/N) and the localized reward line.
			/// For example, current 2 with N 5 gives the detail, then (2/5) - , then the reward
			/// text.
			/// </summary>
			public string MakeMissionText(int current) { 
				return MissionDetailToCurrentLanguage+" ("+current+"/"+N.Value+")"+" - "+
				"RewardOfDailyMission".LocaleIt(Reward.ToString())
				;
			}

			/// <summary>
			/// The text key is Mission followed by the type number, for example Mission3 for type
			/// 3, with N passed as the argument.
			/// </summary>
			public string MissionDetailToCurrentLanguage
			{
				get
				{
					return ("Mission"+MissionType.Value).LocaleIt(N);
				}
			}
        }
        /// <summary>
        /// Singleton model over MissionData, with the same load and parse steps as the other
        /// models.
        /// </summary>
        public class MissionModel : ModelBase<MissionModel> {
            MissionData m_data;
            override public IEnumerator loadDataFile() {
                m_data = new MissionData();
                m_data.LoadData();
                yield break;
            }
            override public IEnumerator parseData() {
                m_data.gotoRow(m_data.Length-1);
                yield break;
            }
			public MissionDataRow Get(int idx) {
				return m_data.GetData(idx);
			}
			public MissionDataRow Find(DelegateParam<bool, MissionDataRow> deter)
			{
				return m_data.Find(deter);
			}
			public int Count
			{
				get{ return m_data.Count;}
			}
			public List<MissionDataRow> FindAll(DelegateParam<bool, MissionDataRow> deter)
			{
				return m_data.FindAll(deter);
			}
			public void Add(MissionDataRow data)
			{
				m_data.Add(data);
			}
        }
        
        /// <summary>
        /// One upgrade level, holding an amount for each tile value and a price. InitCacheValues
        /// places it in mUpgrades by Index.
        /// </summary>
        public class UpgradeDataRow {
			public SecValueInt32 Index;
			/// <summary>
			/// Overwrites or adds the amount for one tile value.
			/// </summary>
			public void Set(int value,int amount){
				upgradestate.ReplaceAtSurpress(value,SecValueInt32.Single(amount));
			}
			/// <summary>
			/// A tile value that was never set reads as 0 through the fallback factory instead of
			/// failing.
			/// </summary>
			public int Get(int value)
			{
				return upgradestate.GetValue(value,()=>{
					return SecValueInt32.Single(0);
				}).Value;
			}

			/// <summary>
			/// Created together with the object, so Set can run from ReadFromReader inside the
			/// constructor.
			/// </summary>
			Dictionary<int,SecValueInt32> upgradestate= new  Dictionary<int,SecValueInt32>();
			SecValueInt32 price;		//가격.//
			public int Price {
				get{
					return price.Value;
				}
			}
        	public UpgradeDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}
            /// <summary>
            /// Seventeen columns map in ascending order to the powers of two 2 through 131072, and
            /// the price column follows them.
            /// </summary>
            private void ReadFromReader(DataFile.RowReader reader) {
            	Set(2, reader.getInt());
            	Set(4, reader.getInt());
            	Set(8, reader.getInt());
            	Set(16, reader.getInt());
            	Set(32, reader.getInt());
            	Set(64, reader.getInt());
            	Set(128, reader.getInt());
            	Set(256, reader.getInt());
            	Set(512, reader.getInt());
            	Set(1024, reader.getInt());
            	Set(2048, reader.getInt());
            	Set(4096, reader.getInt());
            	Set(8192, reader.getInt());
            	Set(16384, reader.getInt());
            	Set(32768, reader.getInt());
            	Set(65536, reader.getInt());
            	Set(131072, reader.getInt());
				this.price = SecValueInt32.Single(reader.getInt());
            }
        }
        /// <summary>
        /// Singleton model over UpgradeData. InitCacheValues reads all of its rows to build
        /// mUpgrades and UpgradeMaxLevel.
        /// </summary>
        public class UpgradeModel : ModelBase<UpgradeModel> {
            UpgradeData m_data;
            override public IEnumerator loadDataFile() {
                m_data = new UpgradeData();
                m_data.LoadData();
                yield break;
            }
            override public IEnumerator parseData() {
                m_data.gotoRow(m_data.Length-1);
                yield break;
            }
			public UpgradeDataRow Get(int idx) {
				return m_data.GetData(idx);
			}
			public UpgradeDataRow Find(DelegateParam<bool, UpgradeDataRow> deter)
			{
				return m_data.Find(deter);
			}
			public int Count
			{
				get{ return m_data.Count;}
			}
			public List<UpgradeDataRow> FindAll(DelegateParam<bool, UpgradeDataRow> deter)
			{
				return m_data.FindAll(deter);
			}
			public void Add(UpgradeDataRow data)
			{
				m_data.Add(data);
			}
        }
        
        /// <summary>
        /// One satiety threshold. Need is read as a 64-bit value and later copied into SatietyList.
        /// </summary>
        public class SatietyDataRow {
        	public SecValueInt32 Index;
			public SecValueInt64 Need;
			public SatietyDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}
			private void ReadFromReader(DataFile.RowReader reader) {
				this.Need = SecValueInt64.Single(reader.getLong());
			}
        }
        /// <summary>
        /// Singleton model over SatietyData. Its rows feed only the sorted SatietyList.
        /// </summary>
        public class SatietyModel : ModelBase<SatietyModel> {
            SatietyData m_data;
            override public IEnumerator loadDataFile() {
                m_data = new SatietyData();
                m_data.LoadData();
                yield break;
            }
            override public IEnumerator parseData() {
                m_data.gotoRow(m_data.Length-1);
                yield break;
            }
			public SatietyDataRow Get(int idx) {
				return m_data.GetData(idx);
			}
			public SatietyDataRow Find(DelegateParam<bool, SatietyDataRow> deter)
			{
				return m_data.Find(deter);
			}
			public int Count
			{
				get{ return m_data.Count;}
			}
			public List<SatietyDataRow> FindAll(DelegateParam<bool, SatietyDataRow> deter)
			{
				return m_data.FindAll(deter);
			}
			public void Add(SatietyDataRow data)
			{
				m_data.Add(data);
			}
        }
        
        /// <summary>
        /// One home level, with inventory Size and upgrade Price. CurrentMaxInventory and
        /// CurrentInventoryUpgradePrice look it up by Index.
        /// </summary>
        public class HomeDataRow {
        	public SecValueInt32 Index;
			public SecValueInt32 Size;
			public SecValueInt32 Price;
			public HomeDataRow(int idx, DataFile.RowReader reader) {
				this.Index =SecValueInt32.Single(idx);
				ReadFromReader(reader);
			}
			private void ReadFromReader(DataFile.RowReader reader) {
				this.Size = SecValueInt32.Single(reader.getInt());
				this.Price = SecValueInt32.Single(reader.getInt());
			}
        }
        /// <summary>
        /// Singleton model over HomeData.
        /// </summary>
        public class HomeModel : ModelBase<HomeModel> {
            HomeData m_data;
            override public IEnumerator loadDataFile() {
                m_data = new HomeData();
                m_data.LoadData();
                yield break;
            }
            override public IEnumerator parseData() {
                m_data.gotoRow(m_data.Length-1);
                yield break;
            }
			public HomeDataRow Get(int idx) {
				return m_data.GetData(idx);
			}
			public HomeDataRow Find(DelegateParam<bool, HomeDataRow> deter)
			{
				return m_data.Find(deter);
			}
			public int Count
			{
				get{ return m_data.Count;}
			}
			public List<HomeDataRow> FindAll(DelegateParam<bool, HomeDataRow> deter)
			{
				return m_data.FindAll(deter);
			}
			public void Add(HomeDataRow data)
			{
				m_data.Add(data);
			}
        }

		/// <summary>
		/// Returns the eight model singletons in the order of RefTableNames.
		/// </summary>
		public static HDModel.IModelBase[] GetModelInstances(
		) {
			return new HDModel.IModelBase[] {
				CatModel.Instance, ScriptsModel.Instance, GlobalRegModel.Instance, StoreModel.Instance, MissionModel.Instance, UpgradeModel.Instance, SatietyModel.Instance, HomeModel.Instance,			};
		}

	}

}
