// The game's requests (Request.ToGameServer, Request.ToIAPServer, Slack) through its own classes, against the server stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using HDModel;
using UnityEngine;
using WELRIRIO;
using Xunit;
using GS = Request.ToGameServer;
using IAP = Request.ToIAPServer;

public class ServerTests : GameTest, IClassFixture<ServerFixture>
{
	readonly ServerFixture server;
	readonly scMessageNoty noty;

	public ServerTests(ServerFixture server)
	{
		this.server = server;
		ServerFixture.PointGameAt(server.Root);
		var director = new GameObject("Director");
		UnityEngine.Object.DontDestroyOnLoad(director);
		director.AddComponent<Director>();
		// what the scenes hold for these requests: the prefabs (the dialog), the message line, the gain popup
		Transform ui = Scenes.UIRoot();
		Prefabs.Fill(SceneKit.Make<scPrefabs>("Prefabs", ui));
		noty = SceneKit.Make<scMessageNoty>("MessageNoty", ui);
		ResourceGainPopup.Build(ui);
		LoadTablesAndSave();
	}

	class NickListener : scEventRecver
	{
		public string Got;
		public override IEnumerator Event_NicknameChanged(string to) { Got = to; yield break; }
	}

	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }
	static long Coins { get { return Save.GetMoney(Defines.ResourceType.CatCoin); } }

	static void Wait(CoroutineClass cc) { RunUntil(() => !cc.br); }
	static void Wait(IEnumerator e) { Wait(e.VPlay()); }

	static string DialogText { get { return scDialog.isDialogAlive ? scDialog.Instance.CurrentInfo.ShowText : null; } }

	static void TapDialogButton() { EnginePlayer.Tap(SceneKit.Find("Dialog1")); }

	static void PointAtNothing()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		ServerFixture.PointGameAt("http://127.0.0.1:" + port + "/");
	}

	/// What scConnect_main does at start: the IAP sign (uuid), then the game sign (login cache, action count).
	static void SignIn()
	{
		Wait(new IAP.Sign().Waiter);
		Wait(new GS.Sign().Waiter);
	}

	[Fact]
	public void SignAtStartFillsTheLoginCache()
	{
		SignIn();
		Assert.False(string.IsNullOrEmpty(Save.ClientUUID));
		Assert.True(LoginCache.IsLoginSucceeded);
		Assert.True(LoginCache.UID > 0);
		Assert.Equal("Player" + LoginCache.UID, LoginCache.UserNickname);
		Assert.False(string.IsNullOrEmpty(LoginCache.CloudToken));
		Assert.InRange((SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC - DateTime.UtcNow).TotalSeconds, -5, 5);
		Assert.Equal(1, Save.ClientActionCount);   // counted by the server's ActionConfirm

		// an action count the server does not know (an old save): counted as a mismatch, the sign still passes
		Save.ClientActionCount = 7;
		LoginCache.IsLoginSucceeded = false;
		int missBefore = StatusHolder<CommonStatus>.Instance.ActionCountMissMatchCount.Value;
		Wait(new GS.Sign().Waiter);
		Assert.Equal(missBefore + 1, StatusHolder<CommonStatus>.Instance.ActionCountMissMatchCount.Value);
		Assert.True(LoginCache.IsLoginSucceeded);
		Assert.Equal(2, Save.ClientActionCount);
	}

	[Fact]
	public void TimeRetriesThroughItsDialogUntilTheServerAnswers()
	{
		SingleTone<LoginCache>.Instance.TimeFromLogin = new NetworkTime(0);
		PointAtNothing();
		var update = SingleTone<GameSystem>.Instance.UpdateServerTimeUntilSuccess().VPlay();
		RunUntil(() => DialogText == "time-1".LocaleIt());
		Frames(30);
		Assert.True(update.br);                     // waits for the player

		ServerFixture.PointGameAt(server.Root);
		TapDialogButton();                          // "Retry"
		Wait(update);
		Assert.False(scDialog.isDialogAlive);
		Assert.InRange((SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC - DateTime.UtcNow).TotalSeconds, -5, 5);
	}

	[Fact]
	public void RankingStoresMyRankAndTheTopRankers()
	{
		SignIn();
		Wait(SingleTone<GameSystem>.Instance.SendScore(900000, Defines.RankingType.Cat2048Score));
		Assert.Equal(1, Save.MyRankingFromServer.GetRanking(Defines.RankingType.Cat2048Score));
		// the rank changed and is under 100: TopRankers ran and saved the list, me on top
		var top = ANMiniJSON.Json.Deserialize(Save.TopRankings) as Dictionary<string, object>;
		var first = ((List<object>)top["Cat2048Score"])[0] as Dictionary<string, object>;
		Assert.Equal((long)LoginCache.UID, first["u"]);
		Assert.Equal(900000L, first["s"]);

		// a ranker's detail: the info sent with the score, kept by uid; an unknown uid stores nothing
		Wait(new GS.RankerDetail(LoginCache.UID).Waiter);
		Assert.Equal("t2", SingleTone<LoginCache>.Instance.DetailRankings[LoginCache.UID]["t1"]);
		Wait(new GS.RankerDetail(987654).Waiter);
		Assert.False(SingleTone<LoginCache>.Instance.DetailRankings.ContainsKey(987654));
	}

	[Fact]
	public void NicknameChangesAndStartsTheCooldown()
	{
		SignIn();
		var listener = new GameObject("NickListener").AddComponent<NickListener>();
		Wait(new GS.Nickname("고양이 Neko").Waiter);
		Assert.Equal("고양이 Neko", LoginCache.UserNickname);
		Assert.Equal("고양이 Neko", listener.Got);
		Assert.Equal("NickChangeOK".LocaleIt("고양이 Neko"), noty.Message);
		Assert.InRange((DateTime.UtcNow - Save.LastNickTime).TotalSeconds, -5, 5);
		LoginCache.UserNickname = "";
		Wait(new GS.Sign().Waiter);                 // the server kept it (the body is ASCII, the nick escaped)
		Assert.Equal("고양이 Neko", LoginCache.UserNickname);

		// the server refuses a blank nick: the nick and the cooldown stay
		DateTime last = Save.LastNickTime;
		Wait(new GS.Nickname("   ").Waiter);
		Assert.Equal("고양이 Neko", LoginCache.UserNickname);
		Assert.Equal(last, Save.LastNickTime);
		Assert.Equal("Sign-1".LocaleIt(), noty.Message);
	}

	[Fact]
	public void ActionValidationRunsTheActionAndConfirmCounts()
	{
		SignIn();
		bool ran = false;
		Wait(new GS.ActionValidation(() => ran = true).Waiter);
		Assert.True(ran);
		Wait(new GS.ActionConfirm().Waiter);
		Assert.Equal(2, Save.ClientActionCount);

		// a count the server does not have: reported and shown, the action still runs
		Save.ClientActionCount = 7;
		ran = false;
		Wait(new GS.ActionValidation(() => ran = true).Waiter);
		Assert.True(ran);
		Assert.Equal(1, Save.ACMissmatchedCount);
		Assert.Equal("Action-2".LocaleIt() + " : -2", DialogText);
		RunUntil(() => server.Output.Contains("[AC missmatch but Continue] : (current ac:7), 1 times"));
		TapDialogButton();
		Assert.False(scDialog.isDialogAlive);
	}

	[Fact]
	public void CouponsAndTheDailyAutoReward()
	{
		SignIn();
		long coins = Coins;
		var coupon = new IAP.Coupon("WELCOME2048");
		Wait(coupon.Waiter);
		Assert.True(coupon.RESULT);
		Assert.Equal(coins + 1000, Coins);
		Assert.True(scResourceGainPopup.Instance.IsOpen);
		scResourceGainPopup.Instance.Close();

		// used once already, or unknown: no reward
		foreach (string code in new[] { "WELCOME2048", "NOSUCHCODE" }) {
			coupon = new IAP.Coupon(code);
			Wait(coupon.Waiter);
			Assert.False(coupon.RESULT);
			Assert.Equal("ThereIsNoCoupon".LocaleIt(), noty.Message);
		}
		Assert.Equal(coins + 1000, Coins);

		// the daily reward: one coupon today, then none
		var check = new IAP.AutoRewardCheck();
		Wait(check.Waiter);
		Assert.True(check.IsExist);
		var reward = new IAP.AutoReward();
		Wait(reward.Waiter);
		Assert.Single(reward.ReceivedCoupons);
		Assert.Equal(coins + 1300, Coins);
		check = new IAP.AutoRewardCheck();
		Wait(check.Waiter);
		Assert.False(check.IsExist);
		reward = new IAP.AutoReward();
		Wait(reward.Waiter);
		Assert.Empty(reward.ReceivedCoupons);
	}

	[Fact]
	public void CloudSaveThenLoadAppliesTheSavedBytes()
	{
		EnginePlayer.LocalUserId = "cloud-" + Guid.NewGuid().ToString("N");
		SignIn();
		Save.TotalPlayedSeconds = 321;
		CloudSaveLoad.Instance.CloudSave();
		RunUntil(() => !scNetworkLoading.Instance.IsLoading);
		Assert.Equal("CloudSaveSuccess".LocaleIt(), noty.Message);

		Save.TotalPlayedSeconds = 999;
		var before = Save;
		CloudSaveLoad.Instance.CloudLoad();
		RunUntil(() => !scNetworkLoading.Instance.IsLoading);
		Assert.NotSame(before, Save);
		Assert.Equal(321, Save.TotalPlayedSeconds);
		Assert.Equal(321, DataManager.FromJson(System.IO.File.ReadAllText(DataManager.SavePath)).TotalPlayedSeconds);
		Assert.Equal("CloudLoadSuccessRestart".LocaleIt(), DialogText);
		TapDialogButton();                          // "Quit": the player restarts with the loaded save
		Assert.True(EnginePlayer.QuitRequested);
	}

	[Fact]
	public void CloudFailsWithNothingSavedOrWithoutSignIn()
	{
		EnginePlayer.LocalUserId = "nobody-" + Guid.NewGuid().ToString("N");
		SignIn();
		var before = Save;
		CloudSaveLoad.Instance.CloudLoad();
		RunUntil(() => !scNetworkLoading.Instance.IsLoading);
		Assert.Same(before, Save);
		Assert.Equal("CloudLoadFailed".LocaleIt(-2), noty.Message);

		SingleTone<LoginGooglePlay>.Instance.LoginSucceeded = false;
		EnginePlayer.LocalUserId = "";              // the platform sign-in fails
		CloudSaveLoad.Instance.CloudSave();
		RunUntil(() => !scNetworkLoading.Instance.IsLoading);
		Assert.Equal("NeededSocialLogin".LocaleIt(), noty.Message);
	}

	[Fact]
	public void SlackLoggerAndVocReachTheWebhook()
	{
		SignIn();
		scSlackLogger.Instance.Send("hello from the test");
		Wait(SingleTone<GameSystem>.Instance.SendVOCWith("cat@example.com", "the cat is stuck"));
		RunUntil(() => server.Output.Contains("hello from the test"));
		RunUntil(() => server.Output.Contains("[VOC] the cat is stuck"));
		RunUntil(() => server.Output.Contains("email: cat@example.com"));
	}

	[Fact]
	public void ServerDownRunsTheErrorPaths()
	{
		PointAtNothing();
		SignIn();                                   // reads "{}": result 0, nothing from the server
		Assert.True(string.IsNullOrEmpty(Save.ClientUUID));
		Assert.Equal(-1, LoginCache.UID);
		Wait(new IAP.Coupon("WELCOME2048").Waiter);
		Assert.Equal("ThereIsNoCoupon".LocaleIt(), noty.Message);
		var check = new IAP.AutoRewardCheck();
		Wait(check.Waiter);
		Assert.False(check.IsExist);
		bool ran = false;
		Wait(new GS.ActionValidation(() => ran = true).Waiter);
		Assert.True(ran);                           // "{}" reads as result 0: the action goes on offline
		Wait(SingleTone<GameSystem>.Instance.SendVOCWith("cat@example.com", "down"));
	}

	static int CatLevels()
	{
		int n = 0;
		foreach (CatInfo c in Save.TotalCats) n += c.level;
		return n;
	}

	[Fact]
	public void GachaCouponRunsInsideActionValidationAndConfirm()
	{
		SignIn();
		Scenes.RegisterAll();
		EnginePlayer.LoadScene("MainScene");        // the gacha puts its cats on the field
		RunUntil(() => scGameManager.Instance != null && scGameManager.Instance.Initialized);
		int levels = CatLevels(), count = Save.ClientActionCount;
		Wait(new IAP.Coupon("GACHA3").Waiter);      // validated (GET profiles/action), 3 cats, confirmed (POST)
		Assert.Equal(levels + 3, CatLevels());
		Assert.Equal(count + 1, Save.ClientActionCount);
		Assert.True(scResourceGainPopup.Instance.IsOpen);
	}
}
