/*
 * Runs a store purchase as a coroutine. It checks the price by rewarded ad, cash purchase or owned
 * resource, applies the cooldown check, then shows a gain popup and waits for the player to
 * confirm. After that it consumes the price, logs the purchase, saves, plays gain effects and
 * refreshes an open store. It always ends by raising a finished event carrying the success flag.
 * Gacha items are wrapped in a server action validation and wait for a server confirm after
 * saving. The component is a lazily created singleton that persists across scene loads.
 */
using UnityEngine;
using System.Collections;
using WELRIRIO;
using System;
using HDModel;
using System.Collections.Generic;
using Model;
using Request;

public class scStorePurchase : MonoBehaviour
{
    private static scStorePurchase _instance;
    public static scStorePurchase Instance
    {
        get
        {
            // The first access anywhere creates a "StorePurchase" object marked DontDestroyOnLoad
            // and caches its component.
            if (_instance == null)
            {
                GameObject NewInstance = new GameObject();
                NewInstance.name="StorePurchase";
                UnityEngine.Object.DontDestroyOnLoad(NewInstance);
                _instance = NewInstance.AddComponent<scStorePurchase>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Item must be set before use, since HasGacha and IsUsingCash read it; MoveFrom is where gain
    /// effects appear.
    /// </summary>
    public class PurchaseInfo
    {
        public RefTable.StoreDataRow Item;
        public GameObject MoveFrom = null;
        public bool HasGacha()
        {
            // True when at least one good's type counts as gacha for GameSystem.IsGacha.
            return Item.Goods.Find((v) => GameSystem.Instance.IsGacha(v.Type)) != null;
        }
        public bool IsUsingCash()
        {
            return Item.PriceType == Defines.StorePriceType.Cash;
        }
    }
    public CoroutineClass PurchasingProcess(PurchaseInfo p)
    {
        CoroutineClass result = null;
        // Gacha purchases run inside ToGameServer.ActionValidation and its Waiter is returned;
        // others start directly. Either way a foreground loading indicator lasts as long as the
        // returned handle.
        if (p.HasGacha())
        {
            ToGameServer.ActionValidation process = new ToGameServer.ActionValidation(_PurchasingProcess(p));
            result = process.Waiter;
        }
        else
        {
            result = _PurchasingProcess(p).VPlay();
        }
        scNetworkLoading waiter = scNetworkLoading.Instance.LoadingForWhile(result);
        waiter.Background = false;
        return result;
    }
    private IEnumerator _PurchasingProcess(PurchaseInfo p)
    {
        bool check_price_ok = false;
        bool not_consume_price = false;

        switch(p.Item.PriceType)
        {
            // The box starts false and only becomes true if the rewarded video sets it.
            case Defines.StorePriceType.ViewAdvertisement:
                {
                    Boxer<bool> result = new Boxer<bool>(false);
                    yield return GameSystem.Instance.ShowRewardedVideo(result).VPlay();
                    check_price_ok = result.value;
                }
                break;
            // The in-app purchase is keyed by the row's Index; its outcome comes back through the
            // box.
            case Defines.StorePriceType.Cash:
                {
                    Boxer<bool> res = new Boxer<bool>(false);
                    yield return Purchaser.Instance.BuyCoroutine(p.Item.Index.Value, res).VPlay() ;
                    check_price_ok = res.value;
                }
                break;
            default :
                {
                    // The message key is the price type name plus "NotEnoughAboutAndAmount",
                    // filled with the shortfall; e.g. need 500, own 320 gives 180.
                    long my_money = GameSystem.Instance.PriceIHaveAmount(p.Item.PriceType);
                    int need = p.Item.PriceAmount.Value;
                    if (my_money < need)
                    {
                        string instruction = (p.Item.PriceType.ToString() + "NotEnoughAboutAndAmount").LocaleIt(need - my_money);
                        scMessageNoty.Instance.MessageStart(instruction);
                        check_price_ok = false;
                    }
                    else
                    {
                        check_price_ok = true;
                    }
                }
                break;
        }

        // This runs after the price step, so an active cooldown turns success from any price type,
        // ad and cash included, into failure.
        if (p.Item.Cooldown.TotalMilliseconds > 0 && !StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.CanBuy(p.Item.Index.Value, (p.Item.Cooldown)))
        {
            check_price_ok = false;
            string left_time = string.Format(SingleTone<LocaleTable>.Instance.Get("StoreCooldownNotEnough"), StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.LeftCooldown(p.Item.Index.Value, p.Item.Cooldown));
            scMessageNoty.Instance.MessageStart(left_time);
        }

        List<IEnumerator> EffectCoroutines = new List<IEnumerator>();

        if (check_price_ok)
        {
            scSoundPlayer.Instance.PlayNear(eSOUND.UI_BuySuccess);
            int price = p.Item.PriceAmount.Value;
            scResourceGainPopup.ResourceGain rg = new scResourceGainPopup.ResourceGain();
            // A negative amount means the good is the cat currently chosen for this item and good
            // index. Its id is read before an ACat good's choice is refreshed.
            for (int good_index = 0; good_index < p.Item.Goods.Count; good_index++)
            {
                var good = p.Item.Goods[good_index];
                int amount = good.Amount.Value;
                if (amount < 0)
                {
                    amount = StatusHolder<SaveData>.Instance.GetChoosenCat(p.Item.UniqueIndex, good_index).GetCurrentCat();
                }
                if (good.Type == Defines.StoreGoodsType.ACat)
                {
                    StatusHolder<SaveData>.Instance.RefreshSurpressChoosenCat(p.Item.UniqueIndex, good_index);
                }
                rg.Add(good.Type, amount);
            }
            bool not_resource_exist = false;
            // Set when any good has no matching resource type (CountOf); such purchases get the
            // result popup further down.
            for (int good_index = 0; good_index < p.Item.Goods.Count; good_index++)
            {
                var good = p.Item.Goods[good_index];
                Defines.ResourceType result = SingleTone<GameSystem>.Instance.StoreGoodsToResource(good.Type);
                if (result == Defines.ResourceType.CountOf)
                {
                    not_resource_exist = true;
                    break;
                }
            }
            scResourceGainPopup.GainResult gain_result = scResourceGainPopup.Instance.Gain(rg);
            // Nothing is charged or logged until the player confirms the gain popup.
            yield return gain_result.WaitActionConfirm();
            if (!not_consume_price )
            {
                SingleTone<GameSystem>.Instance.ConsumePrice(p.Item.PriceType, p.Item.PriceAmount.Value);
            }
            // The buy count feeds the purchase limit and the timestamp feeds the cooldown checked
            // above.
            StatusHolder<SaveData>.Instance.LimitedPurchaseLog.AddPurchase(p.Item.UniqueIndex);
            StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.BuyNow(p.Item.Index.Value);
            // Gacha and cash purchases are saved before waiting on the server confirm, so an
            // interruption there keeps the result.
            if (p.HasGacha() || p.IsUsingCash() )
            {
                StatusHolder<SaveData>.Instance.SaveAllDataNow();
            } 
            if (p.HasGacha())
            {
                yield return new ToGameServer.ActionConfirm().Waiter;
            }
            if (p.Item.PriceType == Defines.StorePriceType.Cash)
            {
                // The first cash purchase turns banner ads off for good; later ones skip this.
                if (!StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled)
                {
                    StatusHolder<SaveData>.Instance.BannerAdvertisementDisabled = true;
                    scGoogleAdmobOnOff.Instance.HideBanner();
                }
                StatusHolder<SaveData>.Instance.CashUsingTimes++;
                // Every Nth cash purchase, with N from SlackSendTimeForCashPurchase, adds the
                // running total; e.g. N=10 tags the 10th and 20th.
                if ((StatusHolder<SaveData>.Instance.CashUsingTimes % RefTable.StubValues.SlackSendTimeForCashPurchase) == 0)
                {
                    scSlackLogger.Instance.Send("[Congratulations!] CASH Used in Store! : " + p.Item.PriceAmount.Value + " (total " + StatusHolder<SaveData>.Instance.CashUsingTimes + " times)");
                }else
                {
                    scSlackLogger.Instance.Send("[Congratulations!] CASH Used in Store! : " + p.Item.PriceAmount.Value);
                }
            }
            StatusHolder<SaveData>.Instance.SaveAllDataNow();
            if (not_resource_exist)
            {
                // The gacha effect is started without waiting, and then the result popup opens
                // with the same gain result.
                gain_result.PlayGachaEffectCoroutine().VPlay();
                scResourceGainPopup.Instance.Open(gain_result, "StorePurchaseResult".LocaleIt());
            }
            // Only goods that map to a resource get particles and a gain label at MoveFrom; the
            // index i is passed on to the label.
            for (int i = 0; i < p.Item.Goods.Count; i++)
            {
                RefTable.StoreDataRow.SingleGood good = p.Item.Goods[i];
                Defines.ResourceType result = SingleTone<GameSystem>.Instance.StoreGoodsToResource(good.Type);
                if (result != Defines.ResourceType.CountOf)
                {
                    int amount = good.Amount.Value;
                    SingleTone<GameSystem>.Instance.EffectResourceParticle(result, amount, p.MoveFrom);

                    scBattleEffectResourceGain effect = scPrefabs.CreateChild(scSingleToneForMB<scEffectPanelFrontOfUI>.Instance, scPrefabs.Instance.PrefabBattleResourceGain).Put2DOnly(p.MoveFrom);
                    effect.Initialize(result, amount, i);
                }
            }
            foreach (RefTable.StoreDataRow.SingleGood good in p.Item.Goods)
            {
                // Lifetime store totals add the raw Amount, not the cat id resolved in the first
                // loop.
                int before = StatusHolder<SaveData>.Instance.TotalLog.GainFromStores.GetValue(good.Type);
                StatusHolder<SaveData>.Instance.TotalLog.GainFromStores.ReplaceAtSurpress(good.Type, before + good.Amount.Value);
            }
            StatusHolder<SaveData>.Instance.SaveAllDataNow();
            // An open store is redrawn so limits and cooldowns show the new state.
            if (scSingleToneForMB<scStoreMain>.Instance.IsOpen)
            {
                scSingleToneForMB<scStoreMain>.Instance.Refresh();
            }
        }
        // Raised on failure as well, with the final success flag.
        SingleTone<EventInvoker>.Instance.Event_PurchaseProcessFinished(p.Item.UniqueIndex, check_price_ok);
    }

    /// <summary>
    /// Runs each coroutine in turn, waiting for one to finish before starting the next.
    /// </summary>
    IEnumerator PlayEffects(List<IEnumerator> effects)
    {
        foreach (var v in effects)
        {
            yield return v.VPlay();
        }
    }
}
