// The store (scStoreMain, scStoreSingleItem, scStorePurchase), the cat gacha, rewarded videos, cash and the banners.
using System;
using System.IO;
using System.Linq;
using HDModel;
using UnityEngine;
using WELRIRIO;
using Xunit;

public class StoreTests : GameTest
{
	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }
	static long Coins { get { return Save.GetMoney(Defines.ResourceType.CatCoin); } }
	static long Fish { get { return Save.GetMoney(Defines.ResourceType.Fish); } }

	// The game started on the server stand-in, the daily 300 coins (500 in all) taken, the store open.
	static void OpenStore()
	{
		StartGame();
		// Waiting for both conditions makes sure the daily reward has been paid and its popup is
		// showing before GainOK is tapped; if the popup came later, it would cover the store.
		RunUntil(() => Coins == 500 && scResourceGainPopup.Instance.IsOpen);
		EnginePlayer.Tap(Active("GainOK"));
		EnginePlayer.Tap(Active("Store"));
		Assert.True(scStoreMain.Instance.IsOpen);
	}

	// A tap on the store item of Store row `row`, then frames until the purchase is over.
	static void Buy(int row)
	{
		// Store items are named by their row padded to nine digits plus a trailing "0". For
		// example, row 5 gives "0000000050".
		EnginePlayer.Tap(Active(row.ToString("000000000") + "0"));
		Settle();
	}

	/// <summary>
	/// The first two frames let the tap start the purchase and any loading. The last two let the
	/// result reach the coins, labels and message line before the caller asserts.
	/// </summary>
	static void Settle()
	{
		Frames(2);
		RunUntil(() => !scNetworkLoading.Instance.IsLoading);
		Frames(2);
	}

	/// Runs body with the console (the engine's ad lines, the messages) written to the log it returns.
	static StringWriter WithConsole(Action<StringWriter> body)
	{
		// The old writer is put back in finally, so a failing assertion inside body does not leave
		// later tests writing to this log. The log is returned so callers can still read it after
		// the console is restored.
		var console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try {
			body(log);
		}
		finally {
			Console.SetOut(console);
		}
		return log;
	}

	static scStoreSingleItem Item(int row)
	{
		return Active(row.ToString("000000000") + "0").GetComponent<scStoreSingleItem>();
	}

	static string Text(Component c, string label)
	{
		return SceneKit.FindBelow(c, label).GetComponent<UILabel>().text;
	}

	[Fact]
	public void CoinAndFishPricesAreTakenOrRefused()
	{
		using (var server = new ServerFixture()) {
			OpenStore();
			// A row priced in fish (price type 2): 100 coins for 300 fish, bought as its store item buys it.
			var forFish = new RefTable.StoreDataRow(8, new DataFile.RowReader("Main|cat.fish2coin.1||CoinForFish|icon_coin|2|300|0|0|0|1|100|0|0|0|0|0|0".Split('|')));
			// This row is bought through PurchasingProcess directly rather than by a tap. MoveFrom
			// takes item 5's object as the point the gain effect starts from.
			Action buyForFish = () => {
				scStorePurchase.Instance.PurchasingProcess(new scStorePurchase.PurchaseInfo { Item = forFish, MoveFrom = Item(5).gameObject });
				Settle();
			};
			Assert.Equal(8, scStoreMain.Instance.GetComponentsInChildren<scStoreSingleItem>().Length); // one a row
			Assert.Equal("10% OFF", Text(Item(3), "Discount"));
			Assert.False(SceneKit.FindBelow(Item(2), "DiscountTag").gameObject.activeSelf);

			// Coins go from 500 to 400 and fish from 0 to 150, which matches the "+150" effect
			// label.
			Buy(5);                                    // 150 fish for 100 coins
			Assert.Equal(400, Coins);
			Assert.Equal(150, Fish);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<scBattleEffectResourceGain>(), e => e.GetComponentInChildren<UILabel>().text.Contains("+150"));
			buyForFish();                              // 300 fish: short of 150
			Assert.Equal("You need 150 more Fish.", scMessageNoty.Instance.Message);
			Assert.Equal(150, Fish);
			// A second purchase leaves 300 coins and 300 fish, so the store gain log counts 150 +
			// 150 = 300 fish.
			Buy(5);
			Assert.Equal(300, Coins);
			Assert.Equal(300, Save.TotalLog.GainFromStores[Defines.StoreGoodsType.Fish]);
			// Now the 300-fish price is met: fish drop to 0 and the row's 100 coins bring the
			// balance from 300 to 400.
			buyForFish();
			Assert.Equal(400, Coins);
			Assert.Equal(0, Fish);
			Assert.Equal(300, Save.TotalLog.SpentResources[Defines.ResourceType.Fish]);
			Assert.Equal(8, scStoreMain.Instance.GetComponentsInChildren<scStoreSingleItem>().Length); // refreshed, same rows

			Buy(3);                                    // 1,800 coins: short of 1,400
			Assert.Equal("You need 1400 more Cat Coins.", scMessageNoty.Instance.Message);
			Assert.Equal(400, Coins);
		}
	}

	[Fact]
	public void CashIsUnpaidUnlessPaidThenTheLimitHolds()
	{
		using (var server = new ServerFixture()) {
			OpenStore();
			Assert.Equal("Limit 1", Text(Item(6), "Limit"));
			Assert.True(Active("AdBannerBackground") != null);

			// Coins stay at 500, no cats are added and the banner stays, which shows that an
			// unpaid cash purchase grants nothing.
			Buy(6);                                    // the billing stand-in does not pay
			Assert.Equal(500, Coins);
			Assert.Empty(Save.TotalCats);
			Assert.False(Save.BannerAdvertisementDisabled);
			Assert.True(Active("AdBannerBackground") != null);

			// The flag is reset in finally so that a failed assertion does not leave paid billing
			// on for later tests.
			Purchaser.PayForTests = true;
			try {
				// 500 + 2000 = 2500 coins. The three cats are checked by their summed levels, so
				// levels on duplicate cats also count.
				Buy(6);                                // 2000 coins, 1000 fish, 3 cats
				Assert.Equal(2500, Coins);
				Assert.Equal(1000, Fish);
				Assert.Equal(3, Save.TotalCats.ConvertAll(c => c.level).Sum());
				Assert.True(Save.BannerAdvertisementDisabled);
				Assert.Null(Active("AdBannerBackground"));
				Assert.Equal(1, Save.CashUsingTimes);
				Assert.Equal("Sold out", Text(Item(6), "Limit"));
				Assert.True(SceneKit.FindBelow(Item(6), "SoldOut").gameObject.activeSelf);

				// A purchase past the limit is refused, and coins stay at 2500.
				Buy(6);
				Assert.Equal("You have reached the purchase limit.", scMessageNoty.Instance.Message);
				Assert.Equal(2500, Coins);
			}
			finally {
				Purchaser.PayForTests = false;
			}
		}
	}

	[Fact]
	public void CooldownItemWaitsForServerTime()
	{
		using (var server = new ServerFixture()) {
			OpenStore();
			// The free item adds 20 coins (500 to 520) and starts a 24-hour cooldown.
			Buy(1);                                    // free, once a day
			Assert.Equal(520, Coins);
			// The frames let the cooldown label redraw from the server time before it is read.
			Frames(40);
			Assert.StartsWith("Ready in 23:59:5", Text(Item(1), "CooldownLabel"));
			Buy(1);
			Assert.StartsWith("Not yet! Time left: 23:59:5", scMessageNoty.Instance.Message);
			Assert.Equal(520, Coins);

			var time = SingleTone<LoginCache>.Instance.TimeFromLogin;
			// Moving the login clock 1441 minutes (24 hours and 1 minute) ahead passes the
			// cooldown that was shown as just under 24 hours.
			time.Reset(new DateTimeOffset(time.CurrentUTC.AddMinutes(1441)).ToUnixTimeSeconds());
			Frames(40);
			Assert.False(SceneKit.FindBelow(Item(1), "Cooldown").gameObject.activeSelf);
			// The second claim adds another 20 coins, to 540.
			Buy(1);
			Assert.Equal(540, Coins);
		}
	}

	[Fact]
	public void CatGachaAndTodaysCatThroughTheServer()
	{
		using (var server = new ServerFixture()) {
			OpenStore();
			int chosen = Save.GetChoosenCat("cat.acat.1", 0).GetCurrentCat();
			Assert.Equal(RefTable.GetCat(chosen).CatNameForThisLanguage, Text(Item(4), "ItemName"));
			Assert.True(SceneKit.FindBelow(Item(4), "Larg").gameObject.activeSelf);

			int actions = Save.ClientActionCount;
			// 500 − 200 = 300 coins. The waits below follow the server's GET and then POST of the
			// action before the saved action count grows.
			Buy(2);                                    // a cat drawn for 200 coins, validated and confirmed
			Assert.Equal(300, Coins);
			CatInfo drawn = Assert.Single(Save.TotalCats);
			RunUntil(() => server.Output.Contains("GET /game/profiles/action"));
			RunUntil(() => server.Output.Contains("POST /game/profiles/action"));
			RunUntil(() => Save.ClientActionCount > actions);
			Assert.Contains(scField.Instance.TotalCats_ClonedList, i => i.RefID == drawn.RefID);
			Assert.Equal("GachaGainMessage".LocaleIt(RefTable.GetCat(drawn.RefID).CatNameForThisLanguage, 1), scMessageNoty.Instance.Message);
			Assert.Contains("New cat: " + RefTable.GetCat(drawn.RefID).CatNameForThisLanguage, Text(scResourceGainPopup.Instance, "ResourceGainText"));
			EnginePlayer.Tap(Active("GainOK"));

			// This brings the balance back to 500, the exact price of today's cat, so the purchase
			// ends at 0.
			Save.AddMoney(Defines.ResourceType.CatCoin, 200);
			chosen = Save.GetChoosenCat("cat.acat.1", 0).GetCurrentCat();
			DateTime picked = Save.GetChoosenCat("cat.acat.1", 0).LastRefreshTime;
			Buy(4);                                    // today's cat for 500 coins
			Assert.Equal(0, Coins);
			Assert.Contains(Save.TotalCats, c => c.RefID == chosen);
			int next = Save.GetChoosenCat("cat.acat.1", 0).GetCurrentCat();
			Assert.True(Save.GetChoosenCat("cat.acat.1", 0).LastRefreshTime > picked);   // chosen again (the bought cat may come again)
			Assert.Equal(RefTable.GetCat(next).CatNameForThisLanguage, Text(Item(4), "ItemName"));

			var time = SingleTone<LoginCache>.Instance.TimeFromLogin;
			DateTime refreshed = Save.GetChoosenCat("cat.acat.1", 0).LastRefreshTime;
			// After 1441 minutes, reading the current cat refreshes the choice, so its refresh
			// time lands more than 1440 minutes after the previous one.
			time.Reset(new DateTimeOffset(time.CurrentUTC.AddMinutes(1441)).ToUnixTimeSeconds());
			Save.GetChoosenCat("cat.acat.1", 0).GetCurrentCat();
			Assert.True(Save.GetChoosenCat("cat.acat.1", 0).LastRefreshTime > refreshed.AddMinutes(1440));
		}
	}

	[Fact]
	public void RewardedVideoGivesCoinsOnlyWhenWatchedToTheEnd()
	{
		using (var server = new ServerFixture()) {
			OpenStore();
			EnginePlayer.Tap(Active("StoreClose"));
			Frames(100);
			Assert.True(Active("FreeCoinNoty") != null);

			// The asserts inside body run while the console is redirected, so the "[Message]" line
			// can be found in the log as it is written.
			var log = WithConsole(l => {
				// One second of ad counts as closed too soon: no coins are given, but the showing
				// is still counted.
				EnginePlayer.AdSeconds = 1f;           // closed too soon
				EnginePlayer.Tap(Active("FreeCoin"));
				Frames(2);
				RunUntil(() => !scNetworkLoading.Instance.IsLoading);
				Assert.Contains("[Message] Watch the whole ad to get the reward.", l.ToString());
				Assert.Equal(500, Coins);

				// 5.2 seconds counts as watched to the end. This adds 30 coins (500 to 530) and
				// makes 2 showings, 1 of them successful.
				EnginePlayer.AdSeconds = 5.2f;
				EnginePlayer.Tap(Active("FreeCoin"));
				Frames(2);
				Assert.True(EnginePlayer.Paused);
				RunUntil(() => !scNetworkLoading.Instance.IsLoading);
				Frames(2);
			});
			Assert.Contains("[Ad] AdMob rewarded video", log.ToString());
			Assert.Equal(530, Coins);
			Assert.Equal(2, Save.AdsShowingCount);
			Assert.Equal(1, Save.AdsShowingSucceededCount);
			Assert.Null(Active("FreeCoinNoty"));       // on cooldown now
			Assert.Null(Active("StoreNoty"));
		}
	}

	[Fact]
	public void AdsGoOnWhenAdMobHasNoFill()
	{
		using (var server = new ServerFixture()) {
			// This is set before StartGame, so AdMob fails from the first load, yet the banner
			// line still appears.
			EnginePlayer.AdsFail = true;               // AdMob's interstitial and video do not load
			WithConsole(log => {
				StartGame();
				RunUntil(() => log.ToString().Contains("[Ad] AdMob banner shown"));

				EnginePlayer.AdsFail = false;
				EnginePlayer.AdSeconds = 0.2f;
				// With AdMob failing to fill, the video is shown through Unity Ads, as the log
				// line confirms.
				Assert.True(AdsManager.Instance.ShowAd());   // Unity Ads takes over
				Assert.Contains("[Ad] Unity Ads video", log.ToString());
				RunUntil(() => !EnginePlayer.Paused);
				Frames(2);
				Assert.True(AdsManager.Instance.ShowAd());   // shown without a callback, it leaves the next one ready
			});
		}
	}

	[Fact]
	public void GachaButtonCostsTwoHundredCoins()
	{
		using (var server = new ServerFixture()) {
			OpenStore();
			EnginePlayer.Tap(Active("StoreClose"));
			// Owning a cat of every row means a draw can bring no new cat, so it raises exactly
			// one cat to level 2.
			foreach (var row in NonMonoSingleton<RefTable.CatModel>.Instance.FindAll(v => true))
				Save.TotalCats.Add(new CatInfo(row.RefID.Value, Save.GetNextCatInstanceID));
			Frames(40);
			Assert.True(Active("CatGachaShine") != null);
			Assert.Equal("200", Active("CatGachaPrice").GetComponent<UILabel>().text);

			// 500 − 200 = 300 coins after the draw.
			EnginePlayer.Tap(Active("CatGacha"));      // every cat is known: one levels up
			Frames(3);
			Assert.Equal(300, Coins);
			CatInfo up = Assert.Single(Save.TotalCats.FindAll(c => c.level == 2));
			Assert.Equal("GachaGainMessage".LocaleIt(RefTable.GetCat(up.RefID).CatNameForThisLanguage, 2), scMessageNoty.Instance.Message);
			Assert.Contains(scField.Instance.TotalCats_ClonedList, i => i.RefID == up.RefID);

			// Taking 150 leaves 150 coins, below the 200 price, so the next draw is refused and
			// the balance stays 150.
			Save.AddMoney(Defines.ResourceType.CatCoin, -150);
			EnginePlayer.Tap(Active("CatGacha"));
			Assert.Equal("Not enough Cat Coins. A draw costs 200.", scMessageNoty.Instance.Message);
			Assert.Equal(150, Coins);
			// The frames let the button redraw, and its shine goes away once coins are below the
			// price.
			Frames(40);
			Assert.Null(Active("CatGachaShine"));
		}
	}
}
