/*
 * Keeps one running "+N" label in front of the UI, created on first use at the score indicator's
 * laser target position. AddScore adds to its total and restarts the position tween.
 */
using UnityEngine;
using WELRIRIO;

public class scScoreGainTextForBoard : MonoBehaviour
{
	[SerializeField]
	TweenPosition tw_Position;
	[SerializeField]
	UILabel lb_label;

	static scScoreGainTextForBoard currentInstance;

	public static scScoreGainTextForBoard GetInstance ()
	{
		if (currentInstance == null) {
			currentInstance = scPrefabs.CreateChild<scScoreGainTextForBoard>(
				scSingleToneForMB<scEffectPanelFrontOfUI>.Instance,
				scPrefabs.Instance.PrefabScoreGainTextForBoard
			);
			Util.Put2DOnly(
				currentInstance,
				scSingleToneForMB<scScoreIndicatorLaserTarget>.Instance
			);
		}

		return currentInstance;
	}

	int number = 0;

	public void AddScore (int amount)
	{
		number += amount;
		lb_label.text = "+" + number;
		tw_Position.ResetAllTweensAndPlay();
	}
}
