/*
 * Displays a number that follows the current score, cat coins or fish, chosen by Follows. OnEnable
 * shows the value at once. Update re-reads it about every 0.1 s and jumps straight to it instead
 * of counting up.
 */
using UnityEngine;
using WELRIRIO;
using Simulator;

public class scSingleScoreBoard : MonoBehaviour
{
	public Transform LaserTarget;
	
	long _currentValue;
	long currentValue {
		get {
			return this._currentValue;
		}
		set {
			this._currentValue = value;
			lb_text.text = currentValue.ToString("N0");
		}
	}

	public WhatPointing Follows;
	[ SerializeField ]
	UILabel lb_text;

	float accumtime;

	void OnEnable ()
	{
		this.UpdateOnce();
	}


	public enum WhatPointing
	{
		CurrentScore,
		CatCoin,
		Fish,
		CountOf,
	}



	public long OriginalNumber {
		get {
			switch (Follows) {
				case WhatPointing.CurrentScore:
					// Without a live game, the score is rebuilt by loading the saved PlayData JSON
					// into a fresh empty Game.
					if (scSingleToneForMB<scPuzzleMain>.Instance != null && scSingleToneForMB<scPuzzleMain>.Instance.CurrentGame != null) {
						return scSingleToneForMB<scPuzzleMain>.Instance.CurrentGame.TotalScore;
					} else {
						return new Game(new int[0])
						       .CloneFromJson(HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.PlayData)
						       .TotalScore;
					}
				case WhatPointing.CatCoin:
					return HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.GetMoney(Defines.ResourceType.CatCoin);
				case WhatPointing.Fish:
					return HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.GetMoney(Defines.ResourceType.Fish);
				// CountOf, or any value outside the enum, shows 0.
				default:
					return 0;
			}
		}
		
	}

	// Update is called once per frame
	void Update ()
	{
		accumtime += Time.deltaTime;
		// accumtime resets to 0 instead of carrying over the excess, so polls come slightly more
		// than 0.1 s apart.
		if (accumtime > 0.1f) {
			accumtime = 0;
			var diff = OriginalNumber - currentValue;
			if (diff != 0) {
				currentValue += diff;
			}
		}
		
	}

	private void UpdateOnce ()
	{
		currentValue = OriginalNumber;
	}
}
