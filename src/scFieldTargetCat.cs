/*
 * Shows the current target cat that the player fills toward adoption: its picture, remaining time,
 * satiety gauge, and adoption objects once satiety reaches the maximum. Satiety and target
 * identity live in SaveData. AddSatisfy changes satiety, Refresh reads and clamps it and redraws
 * the labels, and InitWithSaveData has SaveData re-pick the target before redrawing. Update
 * refreshes once per second while the content is active. AdoptionClicked turns the target into an
 * owned cat when a free inventory slot exists, then moves on to the next target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WELRIRIO;
using UnityEngine;
using static WELRIRIO.Defines;

public class scFieldTargetCat : scEventRecverSingleton<scFieldTargetCat>
{
    public GameObject Content = null;

    [SerializeField] scFieldItem catSpine;
    [SerializeField] UILabel lbLeftTime;
    [SerializeField] UILabel lbPercentage;
    [SerializeField] UILabel lbPercentage_forNoty;
    
    [SerializeField] scGauge Gauge;
    [SerializeField] GameObject NotyObject;
    [SerializeField] Transform NotyStandard;
    [SerializeField] GameObject[] Adoptable;
    [SerializeField] Transform ContentPivot;

    /// <summary>
    /// RefID of the cat currently displayed; set by ShowPicture.
    /// </summary>
    public int CatRefID = 0;

    /// <summary>
    /// Seconds since the last timed Refresh in Update.
    /// </summary>
    float accumtime = 0;

    public void ShowPicture(int Refid)
    {
        CatRefID = Refid;

        var ref_data = RefTable.GetCat(Refid);

        // The preview shows the next level: an unowned cat appears at level 1, and one owned at
        // level 3 appears at level 4.
        var cat = new CatInfo(Refid,-1);

        var find = HDModel.StatusHolder<SaveData>.Instance.TotalCats.Find(v => Refid == v.RefID);

        int owned_level = 0;
        if (find != null)
        {
            owned_level = find.level;
        }

        cat.level = owned_level + 1;

        catSpine.Initialize(cat);

        // Movement and selection are turned off so the preview stays centred; either component may
        // be absent.
        catSpine.GetComponent<scFieldItemFreeMove>().VRunIfNotNull(v => v.enabled = false);
        catSpine.GetComponent<scFieldItemSelector>().VRunIfNotNull(v => v.enabled = false);

        catSpine.transform.localPosition = Vector3.zero;

        catSpine.AlwaysHideNameTag(true);
    }

    public void InitWithSaveData()
    {
        HDModel.StatusHolder<SaveData>.Instance.RefreshTargetedCat();
        ShowPicture(HDModel.StatusHolder<SaveData>.Instance.TargetedCatRefID);
        Refresh();
    }

    IEnumerator effect()
    {
        var eff = scPrefabs.CreateChild<scFxFromEpicToonOutCam_Normal_FrontOfUI>(scSingleToneForMB<scEffectPanelFrontOfUI>.Instance, scPrefabs.Instance.PrefabBattleFxEpicToon_Normal_FrontOfUI);
        eff.InitOnlyFirstTime(scPrefabs.Instance.EpicToons.ConfettiShowerRainbow);

        yield break;
    }

    public void AdoptionClicked()
    {
        // Adoption needs a free slot: inventory size 10 with 9 cats passes, while 10 cats shows
        // the not-enough message.
        if (HDModel.StatusHolder<SaveData>.Instance.CurrentInventorySize > HDModel.StatusHolder<SaveData>.Instance.TotalCats.Count)
        {
            // Kept because InitWithSaveData below replaces CatRefID with the next target.
            int old_refid = CatRefID;

            HDModel.StatusHolder<SaveData>.Instance.TargetedCatAdoptionSucceeded = true;

            var cat = SingleTone<GameSystem>.Instance.GainCat_AndSaveAfter(CatRefID);

            SingleTone<GameSystem>.Instance.GachaACat(cat).VPlay();

            scSingleToneForMB<scField>.Instance.GetOrCreateCat_OnlyFromSaveData(cat.RefID);

            scSingleToneForMB<scMessageNoty>.Instance.MessageStart(
                "AdoptionSucceeded".LocaleIt(),0.35f,0.03f);

            HDModel.StatusHolder<SaveData>.Instance.CurrentTargetCatCount++;

            // Picks the next target; the call below then redraws it.
            HDModel.StatusHolder<SaveData>.Instance.RefreshTargetedCat(true);

            InitWithSaveData();

            // Looked up after gaining, so level 1 means this adoption gave the first copy of the
            // cat, and the rename dialog opens.
            var old_cat = HDModel.StatusHolder<SaveData>.Instance.TotalCats.Find(v => v.RefID == old_refid);

            if (old_cat.level == 1)
            {
                scSingleToneForMB<scCatNameChanger>.Instance.Open(old_cat.RefID);
            }

            effect().VPlay();
        }
        else
        {
            scSingleToneForMB<scMessageNoty>.Instance.MessageStart(
                "NotEnoughCanInventory".LocaleIt(), 0.35f, 0.03f);
        }
    }

    void Start()
    {
        ContentPivot.VChangePositionY(scSingleToneForMB<scFieldTargetCatYPositioner>.Instance.transform.position.y);
        initiantor().VPlay();
    }

    IEnumerator initiantor()
    {
        // Waits for login before the first Refresh reads SaveData.
        while (!LoginCache.IsLoginSucceeded)
        {
            yield return null;
        }

        Refresh();
    }

    public void AddSatisfy(
        long amount , bool ignore_sacaling = false)
    {
        long max = HDModel.StatusHolder<SaveData>.Instance.CurrentCatMaxSatiety();

        // Gains shrink as the gauge fills: above 95% divide by 1.5, above 80% by 1.3, above 50% by
        // 1.1. With max 1000, satiety 900 and amount 130, the ratio is 0.9, so 100 is added; the
        // long cast truncates. Negative amounts and ignore_sacaling skip this.
        if (amount > 0 && !ignore_sacaling)
        {
            var ratio = (double)HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety / (double)max;

            if (ratio > 0.95)
            {
                amount = (long)(amount / 1.5);
            }
            else if (ratio > 0.8)
            {
                amount = (long)(amount / 1.3);
            }
            else if (ratio > 0.5)
            {
                amount = (long)(amount / 1.1);
            }
        }

        HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety += amount;

        // Only the lower bound is enforced here; Refresh caps the value at the maximum.
        if (HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety < 0)
        {
            HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety = 0;
        }

        Refresh();
    }

    void Update()
    {
        if (Content.activeSelf)
        { 
            accumtime += Time.deltaTime;

            if (accumtime>=1.0f)
            {
                // Reset to zero instead of subtracting one second, so the overshoot is discarded.
                accumtime = 0;
                Refresh();
            }

            // The notice appears when NotyStandard lies right of the scroll manager's right
            // absolute limit.
            NotyObject.SetActiveSmart(NotyStandard.position.x > scEventRecverSingleton<scFieldScrollManager>.Instance.AbsoluteLimitRight.position.x);
        }
    }

    void Refresh()
    {

        var left = HDModel.StatusHolder<SaveData>.Instance.TargetedCatLeftTime();

        lbLeftTime.text = "TargetedCatLeftTime".LocaleIt(left.ToReadableString());

        // When time runs out, InitWithSaveData re-picks the target and calls Refresh again, so
        // this method re-enters before continuing below.
        if (left.TotalSeconds <= 0)
        {
            InitWithSaveData();
        }

        long max = HDModel.StatusHolder<SaveData>.Instance.CurrentCatMaxSatiety();

        // CurrentCatMaxSatiety is read on every call, and stored satiety is cut down to it.
        if (HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety > max)
        {
            HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety = max;
        }

        var ratio = (double)HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety / (double)max;

        // A ratio of 0.5 shows "50.00%".
        lbPercentage.text = (ratio * 100).ToString("0.00") + "%";
        lbPercentage_forNoty.text = lbPercentage.text;

        Gauge.amount = (float)ratio;

        // Adoption objects are active only at full satiety.
        Adoptable.VRunEach(v => v.SetActiveSmart((HDModel.StatusHolder<SaveData>.Instance.TargetedCatSatiety >= max)));
    }

    /// <summary>
    /// When the displayed target is gained through another path, its owned level changes, so the
    /// picture is redrawn with the new next level.
    /// </summary>
    public override IEnumerator Event_CatGainAfter(int refid)
    {
        if (refid == CatRefID)
        {
            Refresh();
            ShowPicture(CatRefID);
        }
        yield break;
    }
}
