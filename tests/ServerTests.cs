// The game's requests (Request.ToGameServer, Request.ToIAPServer, Slack) through its own classes, against the server stand-in:
// the answers and error paths that no screen test reaches.
using System;
using System.Collections;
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

	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }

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
		ISOCodeGetter.ISO = null;                   // a new process: the country is still being looked up
		SignIn();
		Assert.False(string.IsNullOrEmpty(Save.ClientUUID));
		Assert.False(string.IsNullOrEmpty(ISOCodeGetter.ISO));
		RunUntil(() => server.Output.Contains("sign: " + Save.ClientUUID + " from country " + ISOCodeGetter.ISO + "\n"));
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
}
