/*
 * Free cat-coin dispenser. OnReceiveClicked picks a reward amount from weighted global registry
 * entries, pays it and plays the effects. It then records the claim and resets the play-time
 * counter. Refresh chooses one of three states: claim available, daily limit reached, or waiting.
 * Update adds play time to save data once per second. Save data's IsCoinFactoryAvail_AndRefresh
 * decides availability.
 */
using UnityEngine;
using System;
using HDModel;
using WELRIRIO;
using static WELRIRIO.Defines;
using static WELRIRIO.RefTable;
using static WELRIRIO.Util;
using UnityObject = UnityEngine.Object;
using System.Text.RegularExpressions;

public class scCoinFactory : scSingleToneForMB<scCoinFactory>
{
    public GameObject Content;

    [SerializeField] private HDViewController.HDButton btnReceive;
    [SerializeField] private scLocaleObjectForUILabel lbToadyLeftPlaytime;
    [SerializeField] private scLocaleObjectForUILabel lbTodayLeftCoinCount;

    /// <summary>
    /// Frame time collected since the last write to FactoryAccumTimeSec.
    /// </summary>
    private float accumtime = 0f;

    public void Open()
    {
        // Open calls Show and then Refresh.
        Content.SetActive(true);
        scBackButtonStack.Instance.PushBackbuttonAction(this, Close);

        Show();
        Refresh();
    }

    public void Close()
    {
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
        Content.SetActive(false);
    }

    public void Init()
    {
    }

    public void Show()
    {
        scBannerDisplayer.Instance.ShowAdmobBannerSurpress();
        //admob banner 제거 요청
    }

    public void OnReceiveClicked()
    {
        // Rows whose KeyName contains "CoinFactory" followed by anything are reward candidates.
        Regex reg = new Regex(@"CoinFactory(.*)");
        var v = NonMonoSingleton<GlobalRegModel>.Instance.FindAll(v1 => reg.IsMatch(v1.KeyName));
        // The pick is weighted by each row's ValueInt: weights 30 and 10 would favour the first
        // entry three to one.
        GlobalRegDataRow selected = v.VGetRandomElem_FollowDistributed(vv => vv.ValueInt.Value);
        
        // The reward amount is the key with "CoinFactory" removed: "CoinFactory50" pays 50
        // CatCoin.
        int amount = selected.KeyName.Replace("CoinFactory", string.Empty).ToInt();
        
        StatusHolder<SaveData>.Instance.AddMoney(ResourceType.CatCoin, amount);

        const ResourceType resourceType = ResourceType.CatCoin;
        SingleTone<GameSystem>.Instance.EffectResourceParticle(resourceType, amount, btnReceive.gameObject);

        scBattleEffectResourceGain resGain = scPrefabs.CreateChild<scBattleEffectResourceGain>(scEffectPanelFrontOfUI.Instance, scPrefabs.Instance.PrefabBattleResourceGain);
        // The gain effect is shown on the effect panel in front of the UI, positioned at this
        // object.
        resGain.Put2DOnly(gameObject).Initialize(resourceType, amount);

        // Recording the claim time, counting today's claims and zeroing play time restart the
        // waiting period.
        StatusHolder<SaveData>.Instance.FactoryLastCoinRefreshDate = SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;
        StatusHolder<SaveData>.Instance.FactoryTodayReceivedCoin++;
        StatusHolder<SaveData>.Instance.FactoryAccumTimeSec = 0f;

        Refresh();
    }

    public void Refresh()
    {
        // Availability comes from save data and is checked again on every Refresh.
        bool canOpen = StatusHolder<SaveData>.Instance.IsCoinFactoryAvail_AndRefresh();
        btnReceive.SetEnable(canOpen);

        lbTodayLeftCoinCount.SetActiveSmart(true);
        if (canOpen)
        {
            lbToadyLeftPlaytime.SetTerm("TodayFreeCoinAvail");
            lbTodayLeftCoinCount.SetTerm("TodayFreeCoinLeft", RefTable.StubValues.MaxCoinFactoryReceiveCount - StatusHolder<SaveData>.Instance.FactoryTodayReceivedCoin);
        }
        else if (RefTable.StubValues.MaxCoinFactoryReceiveCount <= StatusHolder<SaveData>.Instance.FactoryTodayReceivedCoin)
        {
            lbToadyLeftPlaytime.SetTerm("TodayFreeCoinFinished");
            lbTodayLeftCoinCount.SetActiveSmart(false);
        }
        else
        {
            // Waiting state: with a regen time of 600 and 450 seconds played, 150 seconds are
            // shown as remaining.
            float lefttime =  RefTable.StubValues.CoinFactoryRegenTime - StatusHolder<SaveData>.Instance.FactoryAccumTimeSec;
            TimeSpan remain = TimeSpan.FromSeconds(lefttime);

            lbToadyLeftPlaytime.SetTerm("LeftPlayTime", remain.TimeSpanToReadableText());
            lbTodayLeftCoinCount.SetTerm("TodayFreeCoinLeft", RefTable.StubValues.MaxCoinFactoryReceiveCount - StatusHolder<SaveData>.Instance.FactoryTodayReceivedCoin);
        }
    }

    void Update()
    {
        accumtime += Time.deltaTime;
        // Time is added in chunks of about a second (for example 1.02 s), and the countdown
        // refreshes at that rate.
        if (accumtime >= 1f)
        {
            StatusHolder<SaveData>.Instance.FactoryAccumTimeSec += accumtime;
            accumtime = 0f;
            Refresh();
        }
    }
}
