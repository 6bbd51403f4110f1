// The save: SaveData's money, DataManager's save file, the Save_SerializeObject classes and Simulator.Game's JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ANMiniJSON;
using HDModel;
using Simulator;
using UnityEngine;
using WELRIRIO;
using Xunit;
using RT = WELRIRIO.Defines.ResourceType;

public class SaveTests : GameTest
{
	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }

	/// The program ends and loads its tables and save again from the same data folder (no scenes).
	static void ReloadSave()
	{
		EnginePlayer.ResetAll();
		StatusHolder<SaveData>.RemoveInstance();
		LoadTablesAndSave();
	}

	static int[] Cells(Scene s) { return s.MyNodes.Select(n => n.number).ToArray(); }

	[Fact]
	public void MoneyAndTheSaveSurviveARestart()
	{
		LoadTablesAndSave();
		SaveData s = Save;
		Assert.Equal(RefTable.StubValues.BeginCatCoin, s.GetMoney(RT.CatCoin)); // a new save's coins
		s.AddMoney(RT.Fish, 50);
		s.AddMoney(RT.CatCoin, -30);
		s.AddMoney(RT.Fish, 0);
		Assert.Equal(50, s.GetMoney(RT.Fish));
		Assert.Equal(RefTable.StubValues.BeginCatCoin - 30, s.GetMoney(RT.CatCoin));
		Assert.Equal(50, s.TotalLog.GainResources[RT.Fish]);
		Assert.Equal(30, s.TotalLog.SpentResources[RT.CatCoin]);
		Assert.False(s.TotalLog.GainResources.ContainsKey(RT.CatCoin));

		var cat = new CatInfo(3, s.GetNextCatInstanceID) { level = 4 };
		s.TotalCats.Add(cat);
		s.CatNames.SetName(3, "Nabi \"the\" 고양이");
		s.FactoryLastCoinRefreshDate = new DateTime(2024, 5, 6, 7, 8, 9, 123, DateTimeKind.Utc);
		s.FactoryAccumTimeSec = 12.5f;
		s.MyLastSentScore.Add(1234);
		s.LocaleOverrided = true;
		s.CurrentLanguage = SystemLanguage.Korean;
		var game = new Game(new[] { 2, 4 });
		s.SaveGameState(game);
		s.SaveAllDataNow();
		Assert.True(File.Exists(DataManager.SavePath));

		ReloadSave();
		s = Save;
		Assert.Equal(50, s.GetMoney(RT.Fish));
		Assert.Equal(RefTable.StubValues.BeginCatCoin - 30, s.GetMoney(RT.CatCoin));
		Assert.Equal(30, s.TotalLog.SpentResources[RT.CatCoin]);
		Assert.Equal(cat.Serialize(), Assert.Single(s.TotalCats).Serialize());
		Assert.True(s.GetNextCatInstanceID > cat.InstanceID);
		Assert.Equal("Nabi \"the\" 고양이", s.CatNames.GetNameCurrentLanguage(3));
		Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, 123, DateTimeKind.Utc), s.FactoryLastCoinRefreshDate.ToUniversalTime());
		Assert.Equal(12.5f, s.FactoryAccumTimeSec);
		Assert.Equal(new List<int> { 1234 }, s.MyLastSentScore);
		Assert.True(s.LocaleOverrided);
		Assert.Equal(SystemLanguage.Korean, s.CurrentLanguage);
		Assert.Equal(Cells(game.LastScene), Cells(new Game(null).CloneFromJson(s.PlayData).LastScene));

		// A save cut short cannot be read: the game goes on with a new save and keeps the old file beside it.
		string cut = File.ReadAllText(DataManager.SavePath);
		cut = cut.Substring(0, cut.Length / 2);
		File.WriteAllText(DataManager.SavePath, cut);
		ReloadSave();
		Assert.Equal(RefTable.StubValues.BeginCatCoin, Save.GetMoney(RT.CatCoin));
		Save.SaveAllDataNow();
		Assert.Equal(cut, File.ReadAllText(DataManager.SavePath + ".bad"));
	}

	/// A Save_SerializeObject stored as the save stores it (its Serialize() text inside a MiniJSON document) and read back.
	static T ThroughSave<T>(T o) where T : Save_SerializeObject, new()
	{
		string doc = Json.Serialize(new Dictionary<string, object> { { "v", o.Serialize() } });
		var back = new T();
		Assert.True(back.DeserializeFrom(((Dictionary<string, object>)Json.Deserialize(doc))["v"]));
		Assert.Equal(o.Serialize(), back.Serialize());
		return back;
	}

	[Fact]
	public void SerializeObjectsRoundTripUnderMiniJsonRules()
	{
		var cat = new CatInfo(7, 42) { level = 3, PosInEvo = new Vector2(-12.25f, 30.5f) };
		CatInfo cat2 = ThroughSave(cat);
		Assert.Equal(new object[] { 7, 42L, 3, -12.25f, 30.5f }, new object[] { cat2.RefID, cat2.InstanceID, cat2.level, cat2.PosInEvo.x, cat2.PosInEvo.y });

		var i32 = new ListSecValueInt32();
		i32.ReplaceAtSurpress(3, -7);
		i32.Add(1, 5);
		Assert.Equal(new List<int> { 0, 5, 0, -7 }, ThroughSave(i32).ToList());
		var i64 = new ListSecValueInt64();
		i64.ReplaceAtSurpress(1, 9000000000L, 0L);
		Assert.Equal(new List<long> { 0, 9000000000L }, ThroughSave(i64).ToList());

		var limited = new LimitedPurchased();
		limited.AddPurchase("cat.gacha.1");
		limited.AddPurchase("cat.gacha.1");
		limited.AddPurchase("coin.2");
		limited.RemovePurchase("coin.2");
		LimitedPurchased limited2 = ThroughSave(limited);
		Assert.Equal(2, limited2.BuyCount("cat.gacha.1"));
		Assert.Equal(0, limited2.BuyCount("coin.2"));

		SingleTone<LoginCache>.Instance.TimeFromLogin = new NetworkTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		var cool = new PurchaseCooldown();
		cool.BuyNow(3);
		PurchaseCooldown cool2 = ThroughSave(cool);
		Assert.False(cool2.CanBuy(3, TimeSpan.FromHours(1)));
		Assert.InRange(cool2.LeftCooldown(3, TimeSpan.FromHours(1)).TotalSeconds, 3598, 3600);
		Assert.True(cool2.CanBuy(4, TimeSpan.FromHours(1)));

		var rank = new RankingData();
		rank.SetRanking(Defines.RankingType.CatCollectionRanking, 17, 0.125f);
		rank.SetRanking(Defines.RankingType.Cat2048Score, 3, 0.5f);
		RankingData rank2 = ThroughSave(rank);
		Assert.True(rank.IsSame(rank2));
		Assert.Equal(17, rank2.GetRanking(Defines.RankingType.CatCollectionRanking));

		var log = new SlackLog();
		log.UsedInStore[Defines.StorePriceType.Cash] = 2;
		log.GainFromStores[Defines.StoreGoodsType.ACat] = 1;
		log.GainFromAdv[Defines.StoreGoodsType.CatCoin] = 30;
		log.GainResources[RT.Fish] = 500;
		log.GainResources[RT.CatCoin] = 7;
		log.SpentResources[RT.CatCoin] = 100;
		SlackLog log2 = ThroughSave(log);
		Assert.Equal(500, log2.GainResources[RT.Fish]);
		Assert.Equal(30, log2.GainFromAdv[Defines.StoreGoodsType.CatCoin]);

		var names = new CatnameOverrided();
		names.SetName(2, "Tom/Jerry, {0} \\ \"x\"");
		names.SetName(11, "");
		CatnameOverrided names2 = ThroughSave(names);
		Assert.Equal("Tom/Jerry, {0} \\ \"x\"", names2.GetNameCurrentLanguage(2));
		Assert.True(names2.IsOverrided(11));
	}

	[Fact]
	public void GameRoundTripsThroughJsonAndRevertsOneMove()
	{
		LoadTablesAndSave();
		var g = new Game(null);
		g.LastScene.GetNode(0).number = 2;
		g.LastScene.GetNode(1).number = 2;
		int[] start = Cells(g.LastScene);
		g.TryMoveAndGetNextRegen_Register(Defines.PuzzleMoveDirection.Left, new List<CatInfo>(), 0m, null);
		Assert.Equal(2, g.SceneCount);

		Game back = new Game(null).CloneFromJson(g.ToString());
		Assert.Equal(g.SceneCount, back.SceneCount);
		Assert.Equal(Cells(g.LastScene), Cells(back.LastScene));
		Assert.Equal(g.TotalScore, back.TotalScore);
		Assert.Equal(g.LastScene.Next, back.LastScene.Next);
		Assert.Equal(g.LastScene.id, back.LastScene.id);
		Assert.Equal(Defines.PuzzleMoveDirection.Left, back.LastScene.Moved);

		back.Revert(true);
		Assert.Equal(start, Cells(back.LastScene));
		Assert.Equal(0, back.TotalScore);
		back.Revert(true); // the first scene always stays
		Assert.Equal(1, back.SceneCount);
		Assert.Equal(start, Cells(back.LastScene));

		Assert.All(new Game(null).CloneFromJson("{ not json").LastScene.MyNodes, n => Assert.Equal(0, n.number));
	}
}
