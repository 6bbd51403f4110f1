/*
 * Shows the local high score with a counting animation. Once the game manager is initialized,
 * RefreshHiscore raises the saved LocalHiscore to the larger of the current game's total and the
 * last score sent for the Cat2048Score ranking. Update then moves the displayed number toward that
 * value.
 */
using UnityEngine;
using WELRIRIO;
using System.Collections;

public class scSingleHighscoreBoard : WELRIRIO.scSingleToneForMB<scSingleHighscoreBoard>
{

	public GameObject Content;
	[ SerializeField ]UILabel lbScore;
	private long current_hiscore;

	void Start ()
	{
		// The wait is paused, not dropped, while this object is inactive.
		init().VPlayDangled(this, CoroutineClass.WhenDangledNotAcitve.Pause);
	}

	IEnumerator init ()
	{
		while (!scSingleToneForMB<scGameManager>.Instance.Initialized) {
			yield return null;
		}
		RefreshHiscore();
	}

	public void RefreshHiscore ()
	{
		var lastSentScore = HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.MyLastSentScore.GetValue((int)Defines.RankingType.Cat2048Score, 0);
		if (HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.LocalHiscore < scSingleToneForMB<scPuzzleMain>.Instance.CurrentGame.TotalScore) {
			HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.LocalHiscore = scSingleToneForMB<scPuzzleMain>.Instance.CurrentGame.TotalScore;
		}
		if (HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.LocalHiscore < lastSentScore) {
			HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.LocalHiscore = lastSentScore;
		}
	}

	public long OriginalNumber {
		get {
			return HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.LocalHiscore;
		}
		set {
			HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.LocalHiscore = value;
		}
	}



	long _currentValue;
	long currentValue {
		get {
			return this._currentValue;
		}
		set {
			this._currentValue = value;
			lbScore.text = currentValue.ToString("N0");
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (scSingleToneForMB<scGameManager>.Instance.Initialized && Content.activeSelf) {
			var diff = OriginalNumber - currentValue;
			if (diff != 0) {
				// Gaps under 10 go through Clip(-1, 1). Larger gaps close by a tenth per frame
				// with integer division, so counting from 0 to 1000 shows 100, 190, 271 and so on.
				if (Mathf.Abs(diff) < 10) {
					diff = diff.Clip(-1, 1);
				} else {
					diff = diff / 10;
				}
				currentValue += diff;
			}

		} else {
			currentValue = OriginalNumber;
		}
	}

}
