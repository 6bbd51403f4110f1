/*
 * Shows the CatCoin price of a cat gacha and, about once a second, turns the shine, button and
 * tween on or off depending on whether the player can afford it. A click pays the price and draws
 * a cat. The drawn cat's effect is then played and the cat is placed on the field.
 */
using UnityEngine;
using WELRIRIO;
using Model;
using HDModel;

public class scBtnCatGacha : MonoBehaviour
{
    [SerializeField]
    UILabel lb_price;
    [SerializeField]
    GameObject Shiner;
    [SerializeField]
    UITweener TweenForOK;
    [SerializeField]
    GameObject ActualButton;
    void OnEnable()
    {
        lb_price.text = RefTable.StubValues.CatGachaPrice.ToString("N0");
    }

    public void GachaACat()
    {
        // The draw is saved first, so the cat that is shown and placed on the field is the one
        // already stored.
        CatInfo c = GameSystem.Instance.TryGachaCat_AndSaveAfter();
        GameSystem.Instance.GachaACat(c).VPlay();
        scSingleToneForMB<scField>.Instance.GetOrCreateCat_OnlyFromSaveData(c.RefID);
    }

    public void GachaClicked()
    {
        // When short of coins, only a localized message with the price is shown and nothing is
        // spent.
        if(StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.CatCoin) < RefTable.StubValues.CatGachaPrice)
        {
            scMessageNoty.Instance.MessageStart("NotEnoughCatCoinForGacha".LocaleIt(RefTable.StubValues.CatGachaPrice) );
        }
        else
        {
            // The price is deducted before the draw, as a negative AddMoney.
            StatusHolder<SaveData>.Instance.AddMoney(Defines.ResourceType.CatCoin, -RefTable.StubValues.CatGachaPrice);
            GachaACat();
        }
    }

    void Start()
    {
        RefreshState();
    }
    void RefreshState()
    {
        bool can_gacha = StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.CatCoin) >= RefTable.StubValues.CatGachaPrice;
        Shiner.SetActiveSmart(can_gacha);
        ActualButton.SetActiveSmart(can_gacha);
        // The tween is reset only when affordability flips, so a running tween is not restarted
        // each second.
        if(TweenForOK.enabled != can_gacha)
        {
            TweenForOK.ResetToBeginning();
            TweenForOK.enabled = can_gacha;
        }
    }

    float accumtime = 0;
    void Update()
    {
        accumtime += Time.deltaTime;
        // Polls about once a second instead of every frame; resetting to zero drops the fraction
        // over one second.
        if(accumtime > 1.0f )
        {
            accumtime = 0;
            RefreshState();
        }
    }
}
