/*
 * Draws one store entry from a store row and handles its buy button. Initialize picks the large
 * layout for cat goods or the small one otherwise. It fills the price label and icon, the
 * purchase-limit text, the cooldown, the discount and the goods icon and text. Update refreshes
 * the cooldown label about every 0.95 s. A buy click checks the purchase limit and then hands the
 * row to scStorePurchase. For cat goods, two hidden clones are added to the same grid, named so
 * they sort right after this entry.
 */
using UnityEngine;
using System;
using WELRIRIO;
using HDModel;
using System.Text;

public class scStoreSingleItem : MonoBehaviour
{

    /// <summary>
    /// One widget set per size variant; only the active one is filled.
    /// </summary>
    [Serializable]
    public class Layouts
    {
        public GameObject Content;
        public UILabel lbPrice;
        public UILabel lbAmount;
        public GameObject[] PriceIcons;
        public UISprite sprGoodsIcon;
        public scSpineRenderController spiGoodsIcon;
        public HDViewController.HDButton btnBuy;
        public GameObject AlreadyBought;
        public UILabel lbLimitedPurchase;
        public UILabel lbDiscountPercentage;
        public GameObject DiscountObject;
        public GameObject GCooldown;
        public UILabel lb_cooldown;
        public UILabel lb_ItemName;
    }

    /// <summary>
    /// Root shown by Initialize; clones hide theirs.
    /// </summary>
    public GameObject Content;
    [SerializeField]
    Layouts Small;
    [SerializeField]
    Layouts Larg;
    /// <summary>
    /// Null until Initialize gets a row; RefreshCooldown does nothing until then.
    /// </summary>
    RefTable.StoreDataRow Data;
    public void WhenBuyClicked()
    {
        scStorePurchase.PurchaseInfo info = new scStorePurchase.PurchaseInfo();
        info.Item = this.Data;
        info.MoveFrom = this.gameObject;

        // 구매 제한이 있었던 경우, 제한 상태 확인
        if ((Data.MaxBuyCount.Value > 0) &&
            (StatusHolder<SaveData>.Instance.LimitedPurchaseLog.BuyCount(Data.UniqueIndex) >= Data.MaxBuyCount.Value))
        {
            // Reached when MaxBuyCount is positive and the logged buys for UniqueIndex have met
            // it; zero or less means no limit.
            scMessageNoty.Instance.MessageStart(SingleTone<LocaleTable>.Instance.Get("CantBuyBecauseLimited"));
        }
        else
        {
            scStorePurchase.Instance.PurchasingProcess(info);
        }
    }

    void OnDisable()
    {
        ClearSpine();
    }
    /// <summary>
    /// Both layouts are cleared because the active one may change on the next Initialize.
    /// </summary>
    void ClearSpine()
    {
        Small.spiGoodsIcon.VRunIfNotNull(v => v.Clear());
        Larg.spiGoodsIcon.VRunIfNotNull(v => v.Clear());
    }

    public Layouts CurrentLayout
    {
        get
        {
            // Follows the choice made in Initialize: Small when its content is active, else Larg.
            if (Small.Content.activeSelf)
            {
                return Small;
            }
            else
            {
                return Larg;
            }
        }
    }

    void RefreshCooldown()
    {
        if (Data != null)
        {
            var data = Data;
            if (data.Cooldown.TotalMinutes > 0 )
            {
                bool active_cooldown = !StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.CanBuy(data.Index.Value, (data.Cooldown));
                CurrentLayout.GCooldown.SetActiveSmart(active_cooldown);
                if (active_cooldown)
                {
                    // Remaining time is turned into readable text and put into the
                    // "StoreCooldownLeft" format.
                    string left_cool = StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.LeftCooldown(data.Index.Value, data.Cooldown).ToReadableString();
                    CurrentLayout.lb_cooldown.text = string.Format(SingleTone<LocaleTable>.Instance.Get("StoreCooldownLeft"), left_cool);
                }
            }
            else
            {
                CurrentLayout.GCooldown.SetActiveSmart(false);
            }
        }
    }

    float accumtime = 0;

    void Update()
    {
        this.accumtime += Time.deltaTime;
        // The accumulator resets after each refresh, so the label updates roughly once per 0.95 s.
        if (this.accumtime >= 0.95f)
        {
            RefreshCooldown();
            accumtime = 0;
        }
    }

    public void Initialize(RefTable.StoreDataRow store_item)
    {
        ClearSpine();
        // A null row leaves Data and all labels unchanged; only the spines above are cleared.
        if (store_item != null)
        {
            Data = store_item;
            Content.SetActiveSmart(true);
            bool CatStore = false;
            // Only the first good decides whether the large cat layout is used.
            if(store_item.Goods.GetFirst().Type == Defines.StoreGoodsType.ACat)
            {
                CatStore = true;
            }

            // Index 42 gives "000000042"; clones become "0000000421" and "0000000422", and this
            // entry "0000000420".
            this.name = store_item.Index.Value.ToString("000000000");
            if (CatStore)
            {
                for(int i=0;i<2;i++)
                {
                    // The clones' content is hidden at once and their names follow this entry's.
                    var cloned = scPrefabs.CreateChild(transform.GetNearestParent<UIGrid>(), scPrefabs.Instance.PrefabStoreSingleItem);
                    cloned.Content.SetActive(false);
                    cloned.name = this.name + "" + (i+1);
                }
            }
            this.name += "0";
            Larg.Content.SetActiveSmart(CatStore);
            Small.Content.SetActiveSmart(!CatStore);

            Layouts currentLayout = CatStore ? Larg : Small;

            switch(store_item.PriceType)
            {
                case Defines.StorePriceType.Free:
                case Defines.StorePriceType.ViewAdvertisement:
                    currentLayout.lbPrice.text = GameSystem.Instance.StorePriceTypeNameToStr(store_item.PriceType);
                    break;
                case Defines.StorePriceType.Cash:
                    currentLayout.lbPrice.text = Purchaser.Instance.Price(store_item.Index.Value);
                    break;
                default:
                    currentLayout.lbPrice.text = store_item.PriceAmount.Value.ToString("N0");
                    break;
            }


            // Icon i is shown only when i equals the PriceType's integer value, so the array
            // follows the enum order.
            currentLayout.PriceIcons.VRunEachIndexed((i, g) =>
            {
                g.SetActiveSmart(i == (int)store_item.PriceType);
            });


            // With a limit of 3: 0 bought uses LimitPurchased1(3), 2 bought uses
            // LimitPurchased2(3,2), 3 bought uses LimitPurchased3. With no limit the first branch
            // always matches, but the label is hidden below.
            int purchased_times = StatusHolder<SaveData>.Instance.LimitedPurchaseLog.BuyCount(store_item.UniqueIndex);
            currentLayout.AlreadyBought.SetActiveSmart(store_item.MaxBuyCount.Value > 0 && purchased_times >= store_item.MaxBuyCount.Value);
            //구매 제한이 있는 아이템일 경우
            if(purchased_times >= store_item.MaxBuyCount.Value)
            {
                currentLayout.lbLimitedPurchase.text = SingleTone<LocaleTable>.Instance.Get("LimitPurchased3");
            }else if (purchased_times > 0 )
            {
                currentLayout.lbLimitedPurchase.text = string.Format(SingleTone<LocaleTable>.Instance.Get("LimitPurchased2"), store_item.MaxBuyCount.Value, purchased_times);
            }else if (purchased_times == 0)
            {
                currentLayout.lbLimitedPurchase.text = string.Format(SingleTone<LocaleTable>.Instance.Get("LimitPurchased1"), store_item.MaxBuyCount.Value );
            }
            currentLayout.AlreadyBought.SetActiveSmart(store_item.MaxBuyCount.Value > 0 && purchased_times >= store_item.MaxBuyCount.Value);
            if (store_item.MaxBuyCount.Value <= 0)
            {
                currentLayout.lbLimitedPurchase.SetActiveSmart(false);
            }
            else
            {
                currentLayout.lbLimitedPurchase.SetActiveSmart(true);
            }


            RefreshCooldown();

            // The discount badge shows only for a positive percent; the text is set anyway.
            currentLayout.DiscountObject.SetActiveSmart(store_item.DiscountPercent.Value > 0);
            //discount field
            currentLayout.lbDiscountPercentage.text = "DiscountDisplay".LocaleIt(store_item.DiscountPercent.Value);

            StringBuilder _b = new StringBuilder();
            var firstGoods = store_item.Goods[0].Type;
            switch (firstGoods)
            {
                case Defines.StoreGoodsType.ACat:
                    {
                        // For a cat good the Amount holds the cat's ref id; a negative value means
                        // the cat chosen for this item's first good.
                        int refid = store_item.Goods[0].Amount.Value;
                        if(refid < 0 )
                        {
                            refid = StatusHolder<SaveData>.Instance.GetChoosenCat(store_item.UniqueIndex, 0).GetCurrentCat();
                        }
                        
                        var data = RefTable.GetCat(refid);
                        CatInfo mycat = StatusHolder<SaveData>.Instance.TotalCats.Find((v) => v.RefID == refid);
                        currentLayout.spiGoodsIcon.Create(data.prefabName, data.prefabSkin, Defines.SpineAnimationName.Waiting);
                        currentLayout.sprGoodsIcon.SetActive(false);
                        currentLayout.spiGoodsIcon.SetActive(true);


                        // Unowned cats show level 1 ability; owned ones show current and next
                        // level.
                        if (mycat == null)
                        {
                            _b.Append("BuyACat".LocaleIt(data.CatAbilityForThisLanguage(1)));
                        }
                        else
                        {
                            _b.Append("BuyACat".LocaleIt(data.CatAbilityForThisLanguage(mycat.level, mycat.level + 1)));
                        }
                        // Some layouts have no name label.
                        if(currentLayout.lb_ItemName !=  null)
                        {
                            currentLayout.lb_ItemName.text = data.CatNameForThisLanguage;
                        }
                    }
                break;
                default :
                {
                    // Text is the first good's name and then the amounts joined by "+", with "x"
                    // before the first amount for CatGacha. E.g. CatGacha 10 gives "name x10", and
                    // two goods 100 and 20 give "name 100+20".
                    _b.Append(GameSystem.Instance.StoregoodsNameToStr(store_item.Goods[0].Type) + " ");
                    for (int i = 0; i < store_item.Goods.Count; i++)
                    {
                        RefTable.StoreDataRow.SingleGood good = store_item.Goods[i];
                        if (i == 0 && good.Type == Defines.StoreGoodsType.CatGacha)
                        {
                            _b.Append("x");
                        }
                        if (i != 0)
                        {
                            _b.Append("+");
                        }
                        _b.Append(good.Amount);
                    }
                    currentLayout.sprGoodsIcon.SetActive(true);
                    currentLayout.spiGoodsIcon.SetActive(false);
                    // The row's IconName picks the sprite, which SpriteResize then adjusts.
                    currentLayout.sprGoodsIcon.spriteName = store_item.IconName;
                    GameSystem.Instance.SpriteResize(currentLayout.sprGoodsIcon);
                }
                break;
            }
            
            currentLayout.lbAmount.text = _b.ToString();
        }
    }
}
