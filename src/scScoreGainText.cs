/*
 * Shows the score a move gains and animates the bonus from each cat. AddScore accumulates base
 * score and AddRatio accumulates a percentage bonus; both feed RecalculateScore, which redraws the
 * labels and replays their tweens. Animation walks the cat results, applying each bonus after a
 * shrinking delay and shooting score lasers for each gain. The lasers stay in createdLasers until
 * they are handed to scSkillHomingLaserMaster, either at the end of Animation or in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELRIRIO;

using Simulator;

public class scScoreGainText : MonoBehaviour
{
	[SerializeField]
	UILabel lb_score;
	[ SerializeField ]
	UILabel lb_plus;
	[SerializeField]
	UITweener scaler_score;
	[SerializeField]
	UITweener scaler_plus;
	int CurrentScore_pure = 0;
	float Ratio = 0;
	public int CurrentScore_total = 0;
	[SerializeField]
	UnityEngine.GameObject[] hiders;
	decimal totalScore_decimal;

	void Awake ()
	{
		hiders.VRunEach(v => {
			v.SetActiveSmart(RefTable.StubValues.ScoreText || HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.CheatFullEffect);
		});
	}




	Color mycolor;
	string prefix;

	public void SetColor (int number)
	{
		mycolor = Util.ScoreColor(number, true);
		prefix = mycolor.ColorToNguiLabel();
	}


	public void AddScore (int score)
	{
		if (score == 0)
			return;
		CurrentScore_pure += score;
		RecalculateScore();

	}

	/// <summary>
	/// A zero ratio is ignored and reports no gain; otherwise the result is true only when the
	/// truncated total went up.
	/// </summary>
	public bool AddRatio (float p)
	{
		if (p.IsZero()) {
			return false;
		}
		Ratio += p;
		return RecalculateScore();
	}

	bool RecalculateScore ()
	{
		var originalscore = CurrentScore_total;
		lb_plus.SetActiveSmart(!Ratio.IsZero());
		lb_plus.text = "+" + ((int)(Ratio * 100f)).ToString() + "%";
		// The total is base times one plus the summed ratio, truncated: base 30 with ratio 0.25
		// gives 37.5 and CurrentScore_total 37.
		totalScore_decimal = (decimal)(CurrentScore_pure * (1f + Ratio));
		CurrentScore_total = (int)totalScore_decimal;


		string till100 = string.Empty;
		// From 100 up the number is shown whole with group separators. Below 100, up to two
		// decimals are kept and the part after the point is drawn as an NGUI subscript, so 37.5
		// becomes "37" then ".[sub]5[/sub]".
		if (totalScore_decimal >= 100) {
			till100 = totalScore_decimal.ToString("N0");
		} else {
			till100 = totalScore_decimal.ToString("#.##");
		}
		var scoreges = till100.Split(new char[]{'.'});

		if (scoreges.Length == 1) {
			lb_score.text = prefix + till100 + "[-]";
		} else {
			lb_score.text = prefix + scoreges[0] + ".[sub]" + scoreges[1] + "[/sub][-]";
		}
		scaler_plus.ResetToBeginning();
		scaler_plus.PlayForward();
		lb_score.ResetAllTweensAndPlay();
		lb_plus.ResetAllTweensAndPlay();

		hiders.VRunEach(v => {
			v.SetActiveSmart(RefTable.StubValues.ScoreText || HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.CheatFullEffect);
		});

		if (CurrentScore_total > originalscore) {
			return true;
		}
		return false;
	}


	public IEnumerator Animation (List<Simulator.Game.CatMoveResult> lsFindex, Simulator.Scene.MoveResult res)
	{
		float max_diff = 0.15f;
		float min_limit = 0.05f;

		float current_diff = max_diff;
		float time = 0.0f;
		int laser_amount = 0;
		int score_pure = res.GainedScore_Pure;
		int score_total = 0;

		score_total = res.GainedScore_Pure;
		{
			decimal percentsum = 0;
			foreach (var v in lsFindex) {
				percentsum = v.CatAddPercent;
			}
			score_total = (int)(score_total * (1m + percentsum / 100m));
		}


		// Base score is split into about log2 equal lasers plus one for the remainder: 100 gives 6
		// lasers of 16 and a seventh of 4.
		laser_amount = (int)Mathf.Log(score_pure, 2);

		int single_damage_value = res.GainedScore_Pure / laser_amount;
		int last_damage_value = res.GainedScore_Pure % laser_amount;
		if (res.GainedScore_Pure % laser_amount > 0) {
			laser_amount++;
		}



		if (RefTable.StubValues.LaserEffectWhenPuzzle || HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.CheatFullEffect) {
			for (int i = 0; i < laser_amount; i++) {
				scSkillHomingLaser laser = null;
				if (i == laser_amount - 1 && last_damage_value > 0) {
					laser = SingleTone <GameSystem> .Instance.ShootScoreLaser(res.after_index, last_damage_value);
				} else {
					laser = SingleTone <GameSystem> .Instance.ShootScoreLaser(res.after_index, single_damage_value);
				}
				createdLasers.Add(laser);
			}
		}

		{
			int j = 0;
			foreach (Simulator.Game.CatMoveResult cr in lsFindex) {
				// Once the delay has dropped to zero, every remaining cat bonus from index j on is
				// applied at once, and a single laser covers the combined gain.
				if (current_diff.IsZero()) {
					var oldScore = CurrentScore_total;
					while (j < lsFindex.Count) {
						var item = lsFindex[j];

						AddRatio((float)(item.CatAddPercent) / 100f);
						j++;
					}
					if (oldScore != CurrentScore_total) {
						var plusamount = CurrentScore_total - oldScore;
						if (RefTable.StubValues.LaserEffectWhenPuzzle || HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.CheatFullEffect) {
							var laser = SingleTone <GameSystem> .Instance.ShootScoreLaser(res.after_index, plusamount);
							createdLasers.Add(laser);
						}
					}
					break;
				}
				// Delays play out only with CheatFullEffect, or with both ScoreAnimation and
				// ScoreText on; otherwise every step runs without waiting.
				if (HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.CheatFullEffect ||
					RefTable.StubValues.ScoreAnimation && RefTable.StubValues.ScoreText
				) {
					yield return CWait.ForSeconds(current_diff);
				}

				var old_score = CurrentScore_total;
				AddRatio((float)(cr.CatAddPercent) / 100f);

				if (CurrentScore_total != old_score) {
					var plusamount = CurrentScore_total - old_score;
					if (RefTable.StubValues.LaserEffectWhenPuzzle || HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.CheatFullEffect) {
						var laser = SingleTone <GameSystem> .Instance.ShootScoreLaser(res.after_index, plusamount);
						createdLasers.Add(laser);
					}
				}
				time += current_diff;


				// The delay shrinks by 1.25 each step until it is at most 0.05, then becomes zero:
				// 0.15, 0.12, 0.096, 0.0768, 0.0614, 0.0492, after which the remaining bonuses
				// arrive together.
				if (current_diff > min_limit) {
					current_diff /= 1.25f;
				} else {
					current_diff = 0.0f;
				}
				j++;
			}
		}
		yield return CWait.ForSeconds(0.3f);
		scSingleToneForMB<scSkillHomingLaserMaster>.Instance.SetNewTarget(createdLasers);
		createdLasers.Clear();
	}

	public void OnDestroy ()
	{
		// Passes on any lasers still held when the object is destroyed before Animation reached
		// its own hand-off.
		if (createdLasers.Count > 0) {
			scSingleToneForMB<scSkillHomingLaserMaster>.Instance.SetNewTarget(createdLasers);
			createdLasers.Clear();
		}
	}

	List<scSkillHomingLaser> createdLasers = new List<scSkillHomingLaser>();
}
