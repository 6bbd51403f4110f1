// The start: the scenes (src/Scenes) loaded as the player loads them, scGameManager's start, and what it starts.
using System.Collections.Generic;
using HDModel;
using UnityEngine;
using WELRIRIO;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void NewGameThenRestoredFromTheSave()
	{
		using (var server = new ServerFixture()) {
			StartGame();
			Assert.True(scGameManager.ReadyToPlay);
			Assert.Equal("MainScene", EnginePlayer.ActiveScene);
			Assert.Equal(2, Board().FindAll(n => n != 0).Count);
			Assert.Equal(0, scPuzzleMain.Instance.CurrentGame.TotalScore);
			Assert.NotEqual(0, StatusHolder<SaveData>.Instance.TargetedCatRefID);

			// the daily reward: 300 cat coins through a coupon, shown in the gain popup
			RunUntil(() => StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.CatCoin) == 500);
			Assert.True(scResourceGainPopup.Instance.IsOpen);
			RunUntil(() => server.Output.Contains("POST /iap/sign/autoreward"));

			var dirs = new[] { Defines.PuzzleMoveDirection.Left, Defines.PuzzleMoveDirection.Right };   // one of them moves two blocks
			scPuzzleMain.Instance.RegisterMove(System.Array.Find(dirs, d => scPuzzleMain.Instance.CurrentGame.IsMovable(d)));
			Frames(200); // the move plays, the autosave writes
			List<int> board = Board();

			Restart();
			Assert.Equal(board, Board());
			Assert.Equal(500, StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.CatCoin));
			Assert.Equal(2, scPuzzleMain.Instance.CurrentGame.SceneCount);
			Frames(60);
			Assert.False(scResourceGainPopup.Instance.IsOpen); // once a day
		}
	}

	[Fact]
	public void StartsWithoutTheServer()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		Assert.True(scGameManager.ReadyToPlay);
		Assert.Equal(2, Board().FindAll(n => n != 0).Count);
		Assert.Equal(200, StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.CatCoin));
	}

	[Fact]
	public void BackButtonAsksToQuit()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		for (int i = 0; i < 2; i++) {
			EnginePlayer.PressKey(KeyCode.Escape);
			Frames(2);
			Assert.True(scDialog.isDialogAlive);
			EnginePlayer.PressKey(KeyCode.Escape); // the dialog stays
			Frames(2);
			Assert.True(scDialog.isDialogAlive);
			EnginePlayer.Tap(Active("Dialog2"));   // No
			Frames(2);
			Assert.False(scDialog.isDialogAlive);
		}
		EnginePlayer.PressKey(KeyCode.Escape);
		Frames(2);
		EnginePlayer.Tap(Active("Dialog1"));       // Yes
		Assert.True(EnginePlayer.QuitRequested);
	}

	[Fact]
	public void ResumeRereadsTheServerTime()
	{
		using (var server = new ServerFixture()) {
			StartGame();
			EnginePlayer.AdSeconds = 0f;
			EnginePlayer.ShowFullScreenAd(null);   // the application pauses and resumes
			RunUntil(() => server.Output.Contains("GET /game/sign/time"));

			server.Dispose();                      // the server is gone: the game asks to retry
			EnginePlayer.ShowFullScreenAd(null);
			RunUntil(() => scDialog.isDialogAlive);
			Assert.Equal("time-1".LocaleIt(), scDialog.Instance.CurrentInfo.ShowText);
		}
	}
}
