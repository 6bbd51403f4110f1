using System;
using System.Collections.Generic;
using HDModel;
using UnityEngine;

namespace WELRIRIO
{
	/// The player's save: Save_Raw's fields plus the game rules that read and change them.
	/// DataManager persists it (see DataManager.cs for the format).
	public class SaveData : Save_Raw
	{
		private long lastIssuedCatInstanceID;

		public SaveData()
		{
			test_list_int = new List<int>();
			test_list_serialobj = new List<TestSerialSaveObject>();
			TotalCats = new List<CatInfo>();
			PartyBuffUpgrades = new ListSecValueInt32();
			SlackSendings = new List<SlackMessageInstances>();
			UpgradeState = new ListSecValueInt32();
			CatNames = new CatnameOverrided();
			TotalLog = new SlackLog();
			StoreGachaChoosenCatList = new List<ChoosenCat>();
			UserMoney = new ListSecValueInt64();
			UserMoney.ReplaceAtSurpress((int)Defines.ResourceType.CatCoin, RefTable.StubValues.BeginCatCoin, 0L);
			LimitedPurchaseLog = new LimitedPurchased();
			CooldownedPurchaseLog = new PurchaseCooldown();
			MyRankingFromServer = new RankingData();
			MyLastSentScore = new List<int>();
		}

		/// Persists the live save now.
		public void SaveAllDataNow()
		{
			DataManager.SaveNow();
		}

		private static DateTime now()
		{
			NetworkTime t = SingleTone<LoginCache>.Instance.TimeFromLogin;
			return t != null ? t.CurrentUTC : DateTime.UtcNow;
		}

		// ---- money

		public long GetMoney(Defines.ResourceType rt)
		{
			return UserMoney.GetValue((int)rt, 0L);
		}

		/// Adds (or, negative, spends) money and tallies it in TotalLog. Does not save.
		public void AddMoney(Defines.ResourceType rt, long delta)
		{
			UserMoney.Add((int)rt, delta);

			Dictionary<Defines.ResourceType, int> tally = delta >= 0 ? TotalLog.GainResources : TotalLog.SpentResources;
			long amount = Math.Abs(delta);
			if (amount == 0)
				return;
			int before;
			tally.TryGetValue(rt, out before);
			tally[rt] = (int)Math.Min(int.MaxValue, before + amount);
		}

		// ---- language

		public SystemLanguage CurrentLanguage
		{
			get { return (SystemLanguage)CurrentLocale; }
			set { CurrentLocale = (int)value; }
		}

		// ---- inventory, upgrades, satiety

		public int CurrentInventorySize
		{
			get { return RefTable.CurrentMaxInventory(InventoryUpgradeLevel); }
		}

		/// Index of a block number in UpgradeState (log2), -1 if it is no power of two.
		private static int upgradeIndex(int blockNumber)
		{
			if (blockNumber <= 0 || (blockNumber & (blockNumber - 1)) != 0)
				return -1;
			int i = 0;
			while ((1 << i) < blockNumber)
				i++;
			return i;
		}

		public int GetUpgardeLevel(int blockNumber)
		{
			int idx = upgradeIndex(blockNumber);
			if (idx < 0)
				return 0;
			int level = UpgradeState.GetValue(idx, 0);
			if (level < 0)
				level = 0;
			if (RefTable.UpgradeMaxLevel != null && level > RefTable.UpgradeMaxLevel.Value)
				level = RefTable.UpgradeMaxLevel.Value;
			return level;
		}

		/// Fish price of the next upgrade level of the block, 0 if there is none.
		public int GetUpgradePrice(int blockNumber)
		{
			int next = GetUpgardeLevel(blockNumber) + 1;
			RefTable.UpgradeDataRow row = RefTable.UpgradeModel.Instance.Find(v => v.Index.Value == next);
			return row != null ? row.Price : 0;
		}

		public void AddUpgradeLevel(int blockNumber, int delta)
		{
			int idx = upgradeIndex(blockNumber);
			if (idx < 0)
				return;
			UpgradeState.Add(idx, delta);
		}

		public int GetSatietyPointForNumber(int blockNumber)
		{
			return RefTable.GetSatietyPointForNumber(GetUpgardeLevel(blockNumber), blockNumber);
		}

		public long CurrentCatMaxSatiety()
		{
			return RefTable.CatSatiety(CurrentTargetCatCount);
		}

		// ---- targeted cat

		public TimeSpan TargetedCatLeftTime()
		{
			return TargetedCatUpdatedTime + TimeSpan.FromSeconds(RefTable.StubValues.TargetedCatRefreshTime) - now();
		}

		/// Picks a new targeted cat when forced, when none (or an unknown one) is set, or when its time ran out.
		public void RefreshTargetedCat(bool force = false)
		{
			if (!force && knownCat(TargetedCatRefID) && TargetedCatLeftTime().TotalSeconds > 0)
				return;

			List<RefTable.CatDataRow> all = RefTable.CatModel.Instance.FindAll(v => true);
			List<RefTable.CatDataRow> unowned = all.FindAll(v => TotalCats.Find(t => t.RefID == v.RefID.Value) == null);
			List<RefTable.CatDataRow> pool = unowned.Count > 0 ? unowned : all;
			if (pool.Count > 0)
				TargetedCatRefID = pool[Util.GetRandomNumberIntInclusive(0, pool.Count - 1)].RefID.Value;

			TargetedCatUpdatedTime = now();
			TargetedCatSatiety = 0;
			TargetedCatAdoptionSucceeded = false;
		}

		private static bool knownCat(int refid)
		{
			try
			{
				return RefTable.CatModel.Instance.Find(v => v.RefID.Value == refid) != null;
			}
			catch (NullReferenceException)
			{
				return false;
			}
		}

		// ---- coin factory

		/// Resets the daily count on a new UTC day, then tells whether a free coin can be received now.
		public bool IsCoinFactoryAvail_AndRefresh()
		{
			if (FactoryLastCoinRefreshDate.Date < now().Date)
				FactoryTodayReceivedCoin = 0;
			return FactoryTodayReceivedCoin < RefTable.StubValues.MaxCoinFactoryReceiveCount
				&& FactoryAccumTimeSec >= RefTable.StubValues.CoinFactoryRegenTime;
		}

		// ---- store: the cat offered in a store slot

		public ChoosenCat GetChoosenCat(string storeUniqueIndex, int goodsIndex)
		{
			ChoosenCat found = StoreGachaChoosenCatList.Find(v => v.StoreItemIndex == storeUniqueIndex && v.GoodsIndex.Value == goodsIndex);
			if (found == null)
			{
				found = new ChoosenCat();
				found.StoreItemIndex = storeUniqueIndex;
				found.GoodsIndex.Value = goodsIndex;
				found.Refresh();
				StoreGachaChoosenCatList.Add(found);
			}
			return found;
		}

		/// Forces a new pick for that slot (after its cat was bought).
		public void RefreshSurpressChoosenCat(string storeUniqueIndex, int goodsIndex)
		{
			ChoosenCat c = GetChoosenCat(storeUniqueIndex, goodsIndex);
			c.CurrentCat.Value = -1;
			c.Refresh();
		}

		// ---- puzzle

		public void SaveGameState(Simulator.Game g)
		{
			PlayData = g != null ? g.ToString() : null;
		}

		// ---- cats

		/// A fresh unique cat instance id on each read.
		public long GetNextCatInstanceID
		{
			get
			{
				long max = 0;
				foreach (CatInfo c in TotalCats)
				{
					if (c != null && c.InstanceID > max)
						max = c.InstanceID;
				}
				long next = Math.Max(max, lastIssuedCatInstanceID) + 1;
				lastIssuedCatInstanceID = next;
				return next;
			}
		}
	}
}
