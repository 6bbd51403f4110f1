/*
 * Runs the settings panel. It mutes BGM and SFX through scSoundPlayer and swaps the paired on/off
 * indicator objects. It also opens the store, coupon and language panels and forwards cloud save
 * and load. Start looks up one store item by UniqueIndex. While the panel is open, Update keeps
 * that item's cooldown overlay and time text current, and Open syncs the indicators from SaveData.
 */
using UnityEngine;

using WELRIRIO;
using System;
using static WELRIRIO.RefTable;
using Util = WELRIRIO.Util;

    /// <summary>
    /// 관리하는거
    /// - BGM OFF ON
    /// - SFX OFF ON
    /// </summary>
public class scSettingMain : scSingleToneForMB<scSettingMain> {

    public GameObject Content;

    [SerializeField]
    GameObject gBGMON;
    [SerializeField]
    GameObject gBGMOFF;
    [SerializeField]
    GameObject gSFXON;
    [SerializeField]
    GameObject gSFXOFF;

    [SerializeField]
    GameObject gBlockAdv;
    [SerializeField]
    UILabel lbAdvLeftTime;

    StoreDataRow notyItem;

    public void CloudSave()
    {
        CloudSaveLoad.Instance.CloudSave();
    }
    public void CloudLoad()
    {
        CloudSaveLoad.Instance.CloudLoad();
    }

    

    public void SFXOFF()
    {
        scSoundPlayer.MuteSFX(true, true);
        this.gSFXOFF.SetActiveSmart(true);
        this.gSFXON.SetActiveSmart(false);
        // The SFX handlers also store the choice in SettingSFXOff, which Open reads back.
        HDModel.StatusHolder<SaveData>.Instance.SettingSFXOff = true;
    }

    public void SFXON()
    {
        scSoundPlayer.MuteSFX(false, true);
        this.gSFXOFF.SetActiveSmart(false);
        this.gSFXON.SetActiveSmart(true);
        HDModel.StatusHolder<SaveData>.Instance.SettingSFXOff = false;
    }

    public void BGMON()
    {
        scSoundPlayer.MuteBGM(false, true);
        this.gBGMOFF.SetActiveSmart(false);
        this.gBGMON.SetActiveSmart(true);
    }

    public void BGMOFF()
    {
        scSoundPlayer.MuteBGM(true, true);
        this.gBGMOFF.SetActiveSmart(true);
        this.gBGMON.SetActiveSmart(false);
    }

    public void Open()
    {
        this.Content.SetActiveSmart(true);
        scBackButtonStack.Instance.PushBackbuttonAction(this, Close);
        // Indicators are set from the saved flags each time the panel opens, not from the mute
        // calls.
        this.gBGMON.SetActiveSmart(!HDModel.StatusHolder<SaveData>.Instance.SettingMusicOff);
        this.gBGMOFF.SetActiveSmart(HDModel.StatusHolder<SaveData>.Instance.SettingMusicOff);
        this.gSFXON.SetActiveSmart(!HDModel.StatusHolder<SaveData>.Instance.SettingSFXOff);
        this.gSFXOFF.SetActiveSmart(HDModel.StatusHolder<SaveData>.Instance.SettingSFXOff);
        this.RefreshCooldown();
    }
    public void Close()
    {
        this.Content.SetActiveSmart(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    public void GoStore()
    {
        this.Close();
        scCommonButtonEvents.Instance.OpenStore();
    }

    public void GoRate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.syvezo.cat2048_2");
    }
    public void GoFreeCatCoin()
    {
        // With no item found in Start, only a notice is shown and no purchase runs.
        if (this.notyItem == null)
        {
            scMessageNoty.Instance.MessageStart("@TODO : 광고보기 - 미지원중인 기능입니다");
        }
        else
        {
            scStorePurchase.PurchaseInfo param = new scStorePurchase.PurchaseInfo();
            param.Item = this.notyItem;
            // The block overlay object is passed as MoveFrom for the purchase process.
            param.MoveFrom = this.gBlockAdv;
            scStorePurchase.Instance.PurchasingProcess(param);
        }
    }

    public void GoCoupon()
    {
        scCouponMain.Instance.Open();
    }

    void RefreshCooldown()
    {
        if (this.notyItem != null)
        {


            // The item's Index and Cooldown decide whether it can be bought. When it can't, the
            // overlay shows and the remaining time is formatted into the StoreCooldownLeft locale
            // string.
            bool canbuy = HDModel.StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.CanBuy(this.notyItem.Index.Value, this.notyItem.Cooldown);
            this.gBlockAdv.SetActiveSmart(!canbuy);
            if (!canbuy)
            {
                string strTimeLeft = HDModel.StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.LeftCooldown(this.notyItem.Index.Value, this.notyItem.Cooldown).ToReadableString();
                this.lbAdvLeftTime.text = string.Format(LocaleTable.Instance.Get("StoreCooldownLeft"), strTimeLeft);
            }
        }
    }
    
    public void ChangeLangauge()
    {
        scLanguageChanger.Instance.Open();   
    }


    void Start()
    {
        
        // This runs once. If no row matches, notyItem stays null and RefreshCooldown never changes
        // the overlay.
        this.notyItem = StoreModel.Instance.Find(v =>
        {
            return v.UniqueIndex == "cat.av.1";
        });

        
    }


    

    float accumtime = 0;
    void Update()
    {
        // The cooldown is not read until the game manager exists and is initialized.
        if (scGameManager.Instance != null)
        {
            if (scGameManager.Instance.Initialized)
            {
                if (Content.activeSelf)
                {
                    accumtime += Time.deltaTime;
                    // Refreshes about every 0.95 s, or every frame while the overlay is shown so
                    // the countdown and unblocking stay current. At 60 fps the interval is roughly
                    // 57 frames.
                    if (accumtime >= 0.95f || this.gBlockAdv.activeSelf)
                    {
                        RefreshCooldown();
                        accumtime = 0;
                    }
                }
            }
        }
    }
}
