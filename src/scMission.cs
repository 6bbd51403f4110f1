/*
 * Daily mission banner and progress counter. Refresh resets the daily count once the stored refill
 * time falls before today's UTC midnight, then shows either the all-done text or the current
 * mission's progress. AddMission counts progress only for the current mission's type while the
 * daily cap is not reached. Completing a mission pays fish, plays effects and advances to the next
 * mission row, wrapping to ID 0 when none exists. Start waits for the login time before the first
 * Refresh.
 */
using System;
using System.Collections;
using WELRIRIO;
using UnityEngine;
using static WELRIRIO.Defines;
using Util = WELRIRIO.Util;

public class scMission : scEventRecverSingleton<scMission>
{
    [SerializeField]
    UILabel lb_missionText;

    [SerializeField]
    UISprite spr_back;

    public int spr_width
    {
        get
        {
            return spr_back.width;
        }
    }

    public override IEnumerator Event_LanguageChanged(SystemLanguage to)
    {
        Refresh();
        yield break;
    }

    public void Refresh()
    {
        // Without a login time, nothing is reset or drawn.
        if (SingleTone<LoginCache>.Instance.TimeFromLogin != null)
        {
            var now = SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;
            var today = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0, DateTimeKind.Utc);

            // With a refill at 23:00 UTC yesterday and now at 01:00, midnight is later, so the
            // count resets and the refill time becomes now; later calls today skip this.
            if (HDModel.StatusHolder<SaveData>.Instance.TodayMissionRefillTime < today)
            {
                HDModel.StatusHolder<SaveData>.Instance.TodaysCompletedMissionCount = 0;
                HDModel.StatusHolder<SaveData>.Instance.TodayMissionRefillTime = now;
            }

            if (HDModel.StatusHolder<SaveData>.Instance.TodaysCompletedMissionCount >= RefTable.StubValues.DailyMissionMax)
            {
                lb_missionText.text = "TodaysAllMissionCompleted".LocaleIt();
            }
            else
            {
                var cur = CurrentMission;
                lb_missionText.text = cur.MakeMissionText(HDModel.StatusHolder<SaveData>.Instance.CurrentMissionCount);
            }
        }
    }

    /// <summary>
    /// Looked up on every read, so it follows CurrentMissionRefID as soon as that changes.
    /// </summary>
    public RefTable.MissionDataRow CurrentMission
    {
        get
        {
            return RefTable.GetMission(HDModel.StatusHolder<SaveData>.Instance.CurrentMissionRefID);
        }
    }

    public bool AddMission(MissionType mt, int amount)
    {
        return AddMission((int)mt, amount);
    }

    /// <summary>
    /// Returns true only when this call completes a mission; partial progress returns false.
    /// </summary>
    public bool AddMission(int missiontype, int amount = 1)
    {
        if (amount <= 0)
        {
            return false;
        }

        bool yes = false;

        // A mismatched type or a finished day is ignored entirely, without a Refresh.
        if (HDModel.StatusHolder<SaveData>.Instance.TodaysCompletedMissionCount < RefTable.StubValues.DailyMissionMax && CurrentMission.MissionType.Value == missiontype)
        {
            HDModel.StatusHolder<SaveData>.Instance.CurrentMissionCount += amount;

            // Overshoot is dropped: with N=5, count 4 and amount 3, the count reaches 7, the
            // mission completes and the count returns to 0.
            if (HDModel.StatusHolder<SaveData>.Instance.CurrentMissionCount >= CurrentMission.N.Value)
            {
                var type = ResourceType.Fish;

                var eff = scPrefabs.CreateChild<scMissionClearEffect>(scSingleToneForMB<scEffectPanelFront>.Instance, scPrefabs.Instance.Effects.missionClearEffect);
                Util.Put2DOnly(eff, this);

                eff.Initialize(HDModel.StatusHolder<SaveData>.Instance.CurrentMissionRefID, HDModel.StatusHolder<SaveData>.Instance.CurrentMissionCount);

                // The reward is read before the RefID advances, since CurrentMission points at the
                // next row afterwards.
                int amt = CurrentMission.Reward.Value;

                SingleTone<GameSystem>.Instance.EffectResourceParticle(
                    type,
                    amt,eff.gameObject);

                Util.Put2DOnly(scPrefabs.CreateChild<scBattleEffectResourceGain>(
                    scSingleToneForMB<scEffectPanelFront>.Instance,
                    scPrefabs.Instance.PrefabBattleResourceGain), eff.gameObject).Initialize(type, amt,0);

                scSoundPlayer.Instance.PlayNear(HDModel.eSOUND.PerfectClearSFX);

                HDModel.StatusHolder<SaveData>.Instance.AddMoney(type, CurrentMission.Reward.Value);

                HDModel.StatusHolder<SaveData>.Instance.CurrentMissionRefID++;

                HDModel.StatusHolder<SaveData>.Instance.TodaysCompletedMissionCount++;

                HDModel.StatusHolder<SaveData>.Instance.CurrentMissionCount = 0;

                yes = true;

                // If no row exists after the increment, missions restart from ID 0.
                if (CurrentMission == null)
                {
                    HDModel.StatusHolder<SaveData>.Instance.CurrentMissionRefID = 0;
                }

                HDModel.StatusHolder<SaveData>.Instance.TotalCompletedMissionCount++;

                // Every SlackSendTimeForMissionClear-th lifetime completion sends a log line
                // through scSlackLogger.
                if(HDModel.StatusHolder<SaveData>.Instance.TotalCompletedMissionCount % RefTable.StubValues.SlackSendTimeForMissionClear == 0)
                {
                    scSlackLogger.Instance.Send("Daily Mission Clear "+ HDModel.StatusHolder<SaveData>.Instance.TotalCompletedMissionCount +" Times");
                }
            }

            // Redraws after any counted progress, including a completion.
            Refresh();
        }

        return yes;
    }

    void Start()
    {
        tryingToInit().VPlay();
    }

    IEnumerator tryingToInit()
    {
        while (SingleTone<LoginCache>.Instance.TimeFromLogin == null)
        {
            yield return null;
        }

        Refresh();
    }
}
