// Spending Fish on food upgrades and a bigger cat house, earning cat coins from the coin factory.
using System;
using HDModel;
using UnityEngine;
using WELRIRIO;
using Xunit;

/// <summary>
/// Drives the upgrade screens by tapping objects by name and checks the save and the labels
/// afterwards.
/// </summary>
public class UpgradeTests : GameTest
{
	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }

	/// <summary>
	/// Searches only below the given row, because every upgrade row has its own children named
	/// UpgradeTitle, UpgradePrice and so on.
	/// </summary>
	static string Text(GameObject root, string label)
	{
		return SceneKit.FindBelow(root.transform, label).GetComponent<UILabel>().text;
	}

	static bool Shown(GameObject root, string child)
	{
		// activeInHierarchy makes a child count as hidden when any parent is inactive.
		return SceneKit.FindBelow(root.transform, child).gameObject.activeInHierarchy;
	}

	static void OpenFoodUpgrade()
	{
		// The list is closed and opened again so its rows are built from values the test set
		// directly on the save.
		Tap("UpgradeClose");
		Tap("FoodUpgrade");
	}

	[Fact]
	public void FoodUpgradeBuysALevelOnlyWithEnoughFish()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		Tap("FoodUpgrade");
		// The row object for block 4, the same number that GetUpgardeLevel(4) reads.
		GameObject four = Active("00000004");
		Assert.NotNull(Active("00131072"));
		Assert.Equal("FoodUpgradeItemDetail".LocaleIt(2, 3), Text(four, "UpgradeTitle"));
		Assert.Equal("30", Text(four, "UpgradePrice"));
		Assert.False(Shown(four, "UpgradeIcon"));     // block 4 not reached yet
		Assert.True(Shown(four, "UpgradeUnknown"));

		Tap("00000004");                               // no Fish: the button is off
		Assert.Equal(0, Save.GetUpgardeLevel(4));

		Save.AddMoney(Defines.ResourceType.Fish, 100);
		// With 8 reached, the icons for blocks 4 and 8 show and the one for 16 stays hidden.
		Save.ReachedMaxBlockNumber = 8;
		OpenFoodUpgrade();
		Tap("00000004");
		Assert.Equal(1, Save.GetUpgardeLevel(4));
		// The first level cost 30 of the 100 Fish, leaving 70.
		Assert.Equal(70, Save.GetMoney(Defines.ResourceType.Fish));
		Assert.Equal(3, Save.GetSatietyPointForNumber(4));   // what merging two 2s now feeds the cat
		Assert.Equal("FoodUpgradeItemDetail".LocaleIt(3, 3), Text(four, "UpgradeTitle"));
		Assert.Equal("80", Text(four, "UpgradePrice"));
		Assert.True(Shown(four, "UpgradeIcon"));
		Assert.True(Shown(Active("00000008"), "UpgradeIcon"));
		Assert.False(Shown(Active("00000016"), "UpgradeIcon"));

		Tap("00000004");                               // 80 > 70 Fish
		Assert.Equal(1, Save.GetUpgardeLevel(4));
		Assert.Equal(70, Save.GetMoney(Defines.ResourceType.Fish));
	}

	[Fact]
	public void FoodUpgradeLastLevel()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		int max = RefTable.UpgradeMaxLevel.Value;
		// One level short of the maximum, so the next tap buys the last level.
		Save.AddUpgradeLevel(8, max - 1);
		Save.AddMoney(Defines.ResourceType.Fish, 100000);
		Tap("FoodUpgrade");
		Tap("00000008");
		Assert.Equal(max, Save.GetUpgardeLevel(8));
		GameObject eight = Active("00000008");
		Assert.Equal("FoodUpgradeMaxLevelDetail".LocaleIt(RefTable.GetSatietyPointForNumber(max, 8)), Text(eight, "UpgradeTitle"));
		Assert.Equal("UpgradeFoodButtonTextForMaxLevel".LocaleIt(), Text(eight, "UpgradePrice"));
		long fish = Save.GetMoney(Defines.ResourceType.Fish);
		// At the maximum a tap changes neither the level nor the Fish.
		Tap("00000008");
		Assert.Equal(max, Save.GetUpgardeLevel(8));
		Assert.Equal(fish, Save.GetMoney(Defines.ResourceType.Fish));
	}

	[Fact]
	public void InventoryGrowsTheFieldUpToTheLastLevel()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		// Set directly to one level before the upgrade the refusal message prices at 1500.
		Save.InventoryUpgradeLevel = 5;
		Tap("Inventory");                               // no Fish: refused
		Assert.Equal("InventoryUpgradeNotEnoughMoney".LocaleIt(1500), scMessageNoty.Instance.Message);
		Assert.Null(Active("InventoryConfirmContent"));
		// The two remaining upgrades spend all 3500 Fish, as the zero balance checked later shows.
		Save.AddMoney(Defines.ResourceType.Fish, 3500);
		float end = SceneKit.Find("RelativeEndLeft").transform.localPosition.x;
		Tap("Inventory");
		Tap("InventoryOK");
		Assert.Equal("InventoryUpgraded".LocaleIt(23), scMessageNoty.Instance.Message);
		// The scroll end moves further left once the field grows.
		Assert.True(SceneKit.Find("RelativeEndLeft").transform.localPosition.x < end);   // a third home to scroll to

		Tap("Inventory");
		Tap("InventoryOK");
		Assert.Equal(RefTable.HomeMaxLevel.Value, Save.InventoryUpgradeLevel);
		Assert.Equal(0, Save.GetMoney(Defines.ResourceType.Fish));
		Assert.Equal("0/26", Active("InventoryLabel").GetComponent<UILabel>().text);
		Tap("Inventory");
		Assert.Equal("InventoryMaxLevelExceed".LocaleIt(), scMessageNoty.Instance.Message);
		Assert.Null(Active("InventoryConfirmContent"));
	}

	[Fact]
	public void CoinFactoryGivesCoinsForPlayTimeTenADay()
	{
		using (var server = new ServerFixture()) {
			StartGame();
			// Shortens the ad so that the wait for pause and resume stays brief.
			EnginePlayer.AdSeconds = 0.1f;
			// 500 CatCoin is the balance the test expects after the daily reward.
			RunUntil(() => Active("CoinFactory") != null && Save.GetMoney(Defines.ResourceType.CatCoin) == 500);   // and the daily reward
			Assert.Null(Active("CoinFactoryNoty"));
			Tap("CoinFactory");
			RunUntil(() => EnginePlayer.Paused);           // its Show asks for the admob ad
			RunUntil(() => !EnginePlayer.Paused);
			Assert.Equal("TodayFreeCoinLeft".LocaleIt(10), Active("CoinFactoryLeft").GetComponent<UILabel>().text);
			int regen = RefTable.StubValues.CoinFactoryRegenTime;
			// The remaining play time is the regen period minus the seconds already accumulated.
			string left = TimeSpan.FromSeconds(regen - Save.FactoryAccumTimeSec).TimeSpanToReadableText();
			Assert.Equal("LeftPlayTime".LocaleIt(left), Active("CoinFactoryPlayTime").GetComponent<UILabel>().text);

			for (int i = 1; i <= 10; i++) {
				long coins = Save.GetMoney(Defines.ResourceType.CatCoin);
				Tap("CoinFactoryReceive");                 // off: not played long enough
				Assert.Equal(coins, Save.GetMoney(Defines.ResourceType.CatCoin));
				// One-second frames run four seconds past the regen period.
				Frames(regen + 4, 1f);
				Assert.Equal("TodayFreeCoinAvail".LocaleIt(), Active("CoinFactoryPlayTime").GetComponent<UILabel>().text);
				Assert.NotNull(Active("CoinFactoryNoty"));
				Tap("CoinFactoryReceive");
				// Each claim adds one of a fixed set of amounts.
				Assert.Contains(Save.GetMoney(Defines.ResourceType.CatCoin) - coins, new long[] { 10, 20, 30, 50, 100 });
				Assert.Equal(i, Save.FactoryTodayReceivedCoin);
			}
			// Once ten claims are done, a full period passes and the screen shows the finished
			// text with no notice badge.
			Frames(regen + 4, 1f);
			Assert.Equal("TodayFreeCoinFinished".LocaleIt(), Active("CoinFactoryPlayTime").GetComponent<UILabel>().text);
			Assert.Null(Active("CoinFactoryNoty"));
			long total = Save.GetMoney(Defines.ResourceType.CatCoin);
			Tap("CoinFactoryReceive");
			Assert.Equal(total, Save.GetMoney(Defines.ResourceType.CatCoin));

			// Moving the last refresh date back a day makes the next frames treat the day as new,
			// so the count starts again at ten.
			Save.FactoryLastCoinRefreshDate = Save.FactoryLastCoinRefreshDate.AddDays(-1);   // a new server day
			Frames(2, 1f);
			Assert.Equal("TodayFreeCoinLeft".LocaleIt(10), Active("CoinFactoryLeft").GetComponent<UILabel>().text);
			Tap("CoinFactoryReceive");
			Assert.Equal(1, Save.FactoryTodayReceivedCoin);
		}
	}
}
