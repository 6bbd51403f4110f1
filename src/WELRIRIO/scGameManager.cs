using System.Collections;
using HDModel;
using Simulator;
using UnityEngine;

namespace WELRIRIO
{
	// The main scene's manager: when MainScene starts it restores the saved game (or starts a new one),
	// puts the saved cats on the field, sets up the targeted cat, the field's scroll limits and the
	// collection buff, and then opens the game (Initialized, ReadyToPlay). It also starts the daily
	// auto reward, makes the quit dialog the bottom back-button action, and re-reads the server time
	// when the application resumes.
	public class scGameManager : scSingleToneForMB<scGameManager>
	{
		public static bool ReadyToPlay;

		public bool Initialized;

		protected new void Awake()
		{
			base.Awake();
			ReadyToPlay = false;
		}

		void Start()
		{
			SaveData save = StatusHolder<SaveData>.Instance;

			Game restored = null;
			if (!string.IsNullOrEmpty(save.PlayData))
				restored = new Game(new int[0]).CloneFromJson(save.PlayData);
			if (restored != null && hasBlocks(restored.LastScene))
				scPuzzleMain.Instance.Initialize(restored);
			else
				scPuzzleMain.Instance.StartANewGame();

			foreach (CatInfo cat in save.TotalCats.ToArray())
				scField.Instance.GetOrCreateCat_OnlyFromSaveData(cat.RefID);

			scFieldTargetCat.Instance.InitWithSaveData();
			scFieldScrollManager.Instance.Reset();
			scCatCollectionBuff.Instance.Recalculate();

			Initialized = true;
			ReadyToPlay = true;

			scBackButtonStack.Instance.PushBackbuttonAction(askQuit);
			dailyReward().VPlay();
		}

		protected new void OnDestroy()
		{
			ReadyToPlay = false;
			base.OnDestroy();
		}

		static bool hasBlocks(Scene s)
		{
			foreach (Node n in s.MyNodes)
				if (n.number != 0)
					return true;
			return false;
		}

		// The bottom of the back-button stack: ask whether to quit, and stay at the bottom for the next time.
		void askQuit()
		{
			scBackButtonStack.Instance.PushBackbuttonAction(askQuit);
			scDialog.Create(scDialog.Info.CreateQuitGame());
		}

		// The IAP server hands out a reward once a day: ask, then receive it (its coupons open the gain popup).
		IEnumerator dailyReward()
		{
			var check = new Request.ToIAPServer.AutoRewardCheck();
			yield return check.Waiter;
			if (check.IsExist)
				yield return new Request.ToIAPServer.AutoReward().Waiter;
		}

		void OnApplicationPause(bool paused)
		{
			if (!paused && Initialized)
				SingleTone<GameSystem>.Instance.UpdateServerTimeUntilSuccess().VPlay();
		}
	}
}
