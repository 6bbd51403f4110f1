// The remaining screens as a player reaches them through MainScene: rankings, nickname, settings (sound, language,
// cloud save, coupons) and the back button, against the server stand-in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using HDModel;
using UnityEngine;
using WELRIRIO;
using Xunit;

public class ScreenTests : GameTest, IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ScreenTests(ServerFixture server)
	{
		this.server = server;
		ServerFixture.PointGameAt(server.Root);
		EnginePlayer.AdSeconds = 0f;
	}

	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }
	static string Message { get { return scMessageNoty.Instance.Message; } }

	static void Type(string input, string text)
	{
		Active(input).GetComponent<UILabel>().text = text;
	}

	static void Key(KeyCode k)
	{
		EnginePlayer.PressKey(k);
		Frames(2);
	}

	static void WaitLoading()
	{
		RunUntil(() => !scNetworkLoading.Instance.IsLoading);
	}

	// the texts of the active labels called name, in scene order
	static List<string> Texts(string name)
	{
		var l = new List<string>();
		foreach (GameObject go in EnginePlayer.SceneObjects())
			if (go.name == name && go.activeInHierarchy)
				l.Add(go.GetComponent<UILabel>().text);
		return l;
	}

	// Starts the game and closes the daily reward's popup once it has come.
	static void StartAndTakeDailyReward()
	{
		StartGame();
		RunUntil(() => Active("GainOK") != null);
		Tap("GainOK");
	}

	// Plays until the score is not 0 and restarts the puzzle: the score goes to the server, which ranks it.
	static int PlayAndRestart()
	{
		for (int i = 0; scPuzzleMain.Instance.CurrentGame.TotalScore == 0; i++) {
			scPuzzleMain.Instance.RegisterMove((Defines.PuzzleMoveDirection)(i % 4));
			Frames(20);
		}
		int score = (int)scPuzzleMain.Instance.CurrentGame.TotalScore;
		Tap("Restart");
		Tap("Dialog1");
		RunUntil(() => Save.TopRankings.Contains("\"u\":" + LoginCache.UID + ","));
		return score;
	}

	// another player scores on the server
	static void Rival(ServerFixture server, string nick, int score)
	{
		string uuid = Guid.NewGuid().ToString("N");
		using (var http = new HttpClient()) {
			http.GetStringAsync(server.Root + "game/sign/?uuid=" + uuid).Wait();
			string body = "{\"uuid\":\"" + uuid + "\",\"nick\":\"" + nick + "\"}";
			http.PostAsync(server.Root + "game/profiles/nick/", new StringContent(body)).Wait();
			body = "{\"uuid\":\"" + uuid + "\",\"score\":\"{\\\"Cat2048Score\\\":" + score + "}\"}";
			http.PostAsync(server.Root + "game/ranking/", new StringContent(body)).Wait();
		}
	}

	[Fact]
	public void RankingShowsTheRankersAndRefreshes()
	{
		using (var server = new ServerFixture()) {   // its own server: only these rankers
			StartGame();
			int score = PlayAndRestart();
			Rival(server, "Tora", 999999);   // not in the list until it refreshes

			Tap("Ranking");
			string nick = LoginCache.UserNickname;
			Assert.Equal(new[] { "SingleRankingText".LocaleIt(nick, score) }, Texts("RankingText"));
			Assert.NotNull(Active("RankingMe"));
			float ratio = Save.MyRankingFromServer.GetRankingRatio(Defines.RankingType.Cat2048Score);
			Assert.Equal("MyRankingText".LocaleIt("1", nick, score.ToString("N0"), ((decimal)ratio).ToString("N2")), Texts("MyRanking")[0]);

			// the cat collection tab: nobody ranked yet
			Tap("RankingTabCats");
			Assert.Empty(Texts("RankingText"));
			Assert.Equal("YouAreNotRankedIn".LocaleIt(), Texts("MyRanking")[0]);
			Assert.NotNull(Active("RankingEmpty"));
			Assert.NotNull(Active("RankingTabCatsChosen"));
			Assert.Null(Active("RankingTabScoreChosen"));
			Tap("RankingTabScore");

			// asking again so soon is refused; the list refreshes on its own once RankingRefreshTime has passed
			Tap("RankingRefresh");
			Assert.Equal("RankRefreshCoolMessage".LocaleIt((int)RefTable.StubValues.RankingRefreshMinTime.TotalMinutes), Message);
			Request.ToGameServer.TopRankers.LastRankingRefreshTime -= RefTable.StubValues.RankingRefreshTime + TimeSpan.FromMinutes(1);
			RunUntil(() => Texts("RankingText").Count == 2);
			Assert.Equal(new[] { "RankingIs".LocaleIt(1), "RankingIs".LocaleIt(2) }, Texts("RankingNumber"));
			Assert.Equal(new[] { "SingleRankingText".LocaleIt("Tora", 999999), "SingleRankingText".LocaleIt(nick, score) }, Texts("RankingText"));
			Assert.Equal("000000000002", Active("RankingMe").transform.parent.name);
		}
	}

	[Fact]
	public void NicknameChangesOnceADay()
	{
		StartGame();
		int score = PlayAndRestart();
		Tap("Ranking");
		Tap("ChangeNick");
		Assert.Equal(LoginCache.UserNickname, Texts("NicknameInput")[0]);
		Type("NicknameInput", "   ");
		Tap("NicknameOK");
		WaitLoading();
		Assert.Equal("Sign-1".LocaleIt(), Message);   // the server refuses a blank nick: no cooldown
		Tap("ChangeNick");
		Type("NicknameInput", "Mikan");
		Tap("NicknameOK");
		WaitLoading();
		Assert.Null(Active("NicknameContent"));
		Assert.Equal("NickChangeOK".LocaleIt("Mikan"), Message);
		Assert.Equal(new[] { "SingleRankingText".LocaleIt("Mikan", score) }, Texts("RankingText"));   // re-rendered
		Assert.Contains("Mikan", Texts("MyRanking")[0]);

		// a second change the same day: the time left, no panel
		Tap("ChangeNick");
		Assert.Null(Active("NicknameContent"));
		string prefix = "NickChangeFailCooldown".LocaleIt("");
		Assert.StartsWith(prefix.Substring(0, prefix.Length - 1), Message);
		Assert.Contains("23:59", Message);
	}

	[Fact]
	public void SoundSwitchesAreKeptAcrossARestart()
	{
		StartGame();
		Tap("Settings");
		Tap("BGMOn");
		Tap("SFXOn");
		Assert.NotNull(Active("BGMOff"));
		Assert.Null(Active("BGMOn"));
		Assert.False(HDSound.Instance.UseBGM);
		Assert.False(HDSound.Instance.UseSound);
		int played = scSoundPlayer.Instance.PlayCount;
		scSoundPlayer.Instance.PlayNear(eSOUND.UI_BuySuccess);
		Assert.Equal(played, scSoundPlayer.Instance.PlayCount);

		HDSound.Instance.SetUseBGM(true);           // a new process: sound on until the start applies the save
		HDSound.Instance.SetUseSound(true);
		Restart();
		Assert.False(HDSound.Instance.UseBGM);
		Assert.False(HDSound.Instance.UseSound);
		Tap("Settings");
		Assert.NotNull(Active("BGMOff"));
		Assert.NotNull(Active("SFXOff"));
		Tap("SFXOff");                              // effects back on, music stays off
		Assert.True(HDSound.Instance.UseSound);
		Assert.False(Save.SettingSFXOff);
		Assert.True(Save.SettingMusicOff);
	}

	static string Script(string key, SystemLanguage l)
	{
		return RefTable.ScriptsModel.Instance.Find(r => r.Key == key).GetString(l);
	}

	[Fact]
	public void LanguagePanelRelabelsAndEscapeClosesPanels()
	{
		EnginePlayer.Language = SystemLanguage.Japanese;
		StartGame();
		Assert.False(Save.LocaleOverrided);         // the start's pick of the system language is not the player's choice
		Tap("Settings");
		Tap("Language");
		Assert.NotNull(Active("LanguageJapaneseChosen"));
		Assert.Equal(Script("OK", SystemLanguage.Japanese), Texts("LanguageCloseLabel")[0]);
		Assert.Equal(Defines.NotoSansFont, Model.DynamicFontHelper.CurrentFont);
		Tap("LanguageKorean");
		Assert.NotNull(Active("LanguageKoreanChosen"));
		Assert.Null(Active("LanguageJapaneseChosen"));
		Assert.Equal(SystemLanguage.Korean, Save.CurrentLanguage);
		Assert.Equal(Script("OK", SystemLanguage.Korean), Texts("LanguageCloseLabel")[0]);
		Assert.Contains(Script("RewardOfDailyMission", SystemLanguage.Korean).Split('{')[0].Trim(), Texts("MissionLabel")[0]);
		Assert.Equal(Defines.MainFont, Model.DynamicFontHelper.CurrentFont);

		// Escape: the language panel, then the settings, then the quit question
		Key(KeyCode.Escape);
		Assert.Null(Active("LanguageContent"));
		Assert.NotNull(Active("SettingsContent"));
		Key(KeyCode.Escape);
		Assert.Null(Active("SettingsContent"));
		Assert.False(scDialog.isDialogAlive);
		Key(KeyCode.Escape);
		Assert.Equal("QuitConfirm".LocaleIt(), scDialog.Instance.CurrentInfo.ShowText);

		Restart();                                  // the system language is still Japanese: the saved choice wins
		Assert.Contains(Script("RewardOfDailyMission", SystemLanguage.Korean).Split('{')[0].Trim(), Texts("MissionLabel")[0]);
	}

	[Fact]
	public void CloudSaveThenCloudLoadFromTheSettings()
	{
		EnginePlayer.LocalUserId = "screen-" + Guid.NewGuid().ToString("N");
		StartAndTakeDailyReward();
		long coins = Save.GetMoney(Defines.ResourceType.CatCoin);
		Tap("Settings");
		Tap("CloudSave");
		WaitLoading();
		Assert.Equal("CloudSaveSuccess".LocaleIt(), Message);

		Save.AddMoney(Defines.ResourceType.CatCoin, 777);
		Save.SaveAllDataNow();
		Tap("CloudLoad");
		WaitLoading();
		Assert.Equal("CloudLoadSuccessRestart".LocaleIt(), scDialog.Instance.CurrentInfo.ShowText);
		Tap("Dialog1");
		Assert.True(EnginePlayer.QuitRequested);
		Restart();
		Assert.Equal(coins, Save.GetMoney(Defines.ResourceType.CatCoin));

		LoginCache.CloudToken = "not-mine";         // the server refuses a save under another token: the code shows
		Tap("Settings");
		Tap("CloudSave");
		WaitLoading();
		Assert.Equal("Couldn't save to the cloud. (-4)", Message);
	}

	[Fact]
	public void CouponsFromTheSettings()
	{
		StartAndTakeDailyReward();
		long coins = Save.GetMoney(Defines.ResourceType.CatCoin);

		Tap("Settings");
		Tap("Coupon");
		Type("CouponInput", "cheatmorecatfood");    // one of the game's own codes
		Tap("CouponOK");
		Assert.Null(Active("CouponContent"));
		Assert.Equal(coins + 10000, Save.GetMoney(Defines.ResourceType.CatCoin));

		Tap("Coupon");
		Type("CouponInput", "welcome2048");         // the server's
		Tap("CouponOK");
		RunUntil(() => scResourceGainPopup.Instance.IsOpen);
		Assert.Equal(coins + 11000, Save.GetMoney(Defines.ResourceType.CatCoin));
		Assert.StartsWith("CouponPresent".LocaleIt(), Texts("ResourceGainText")[0]);
		Assert.Contains("1000", Texts("ResourceGainText")[0]);
		Tap("GainOK");

		Tap("Coupon");
		Type("CouponInput", "NOSUCHCODE");
		Tap("CouponOK");
		WaitLoading();
		Assert.Equal("ThereIsNoCoupon".LocaleIt(), Message);
		Assert.Equal(coins + 11000, Save.GetMoney(Defines.ResourceType.CatCoin));
	}

	[Fact]
	public void BlockedPlayerGetsTheBugReportFormAtTheNextStart()
	{
		StartGame();
		using (var blocked = new ServerFixture("--blocked " + Save.ClientUUID)) {   // the stand-in answers -10 for this player
			Restart();
			RunUntil(() => scDialog.isDialogAlive);
			Assert.Equal("Sign-10".LocaleIt(), Texts("VOCText")[0]);
			Assert.Equal("BugReportDesc".LocaleIt(), Texts("VOCLower")[0]);
			Assert.Equal("Email".LocaleIt(), Texts("DialogInput1")[0]);
			Type("DialogInput1", "neko@example.com");
			Type("DialogInput2", "my cats are gone");
			Tap("Dialog1");                         // OK: the report goes to Slack, then the game quits
			RunUntil(() => EnginePlayer.QuitRequested && blocked.Output.Contains("[VOC] [blocked]my cats are gone"));
			RunUntil(() => blocked.Output.Contains("email: neko@example.com"));
		}
	}
}
