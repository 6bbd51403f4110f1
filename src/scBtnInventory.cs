/*
 * Inventory button. Its label shows the number of cats owned against the inventory size and is
 * refreshed on Start and on cat-gain and inventory-changed events. A click is checked against the
 * level cap, then against the Fish balance, with a localized message for each failure. The confirm
 * dialog opens only when both checks pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELRIRIO;
using HDModel;

public class scBtnInventory : scEventRecverSingleton<scBtnInventory>
{
    [SerializeField]
    private scLocaleObjectForUILabel lb_CatSize;


    public void WhenClicked()
    {
        int level_ = StatusHolder<SaveData>.Instance.InventoryUpgradeLevel;

        // A level equal to or above HomeMaxLevel blocks the upgrade before any price lookup.
        if (level_ >= RefTable.HomeMaxLevel.Value)
        {
            scMessageNoty.Instance.MessageStart("InventoryMaxLevelExceed".LocaleIt(), 0.35f, 0.03f);
            return;
        }

        // The shortfall goes into the message. For example, a price of 500 with 320 Fish reports
        // 180.
        if (RefTable.CurrentInventoryUpgradePrice(level_) >
            StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.Fish))
        {
            scMessageNoty.Instance.MessageStart("InventoryUpgradeNotEnoughMoney".LocaleIt(
                RefTable.CurrentInventoryUpgradePrice(level_) -
                StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.Fish)), 0.35f, 0.03f);
            return;
        }

        scBuyInventoryConfirm.Instance.Open();
    }


    // Use this for initialization
    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Fills the term with the cat count and the capacity, for example 12 and 20 for 12 cats in
        // 20 slots.
        lb_CatSize.SetTerm("CatInventorySizeState",
            StatusHolder<SaveData>.Instance.TotalCats.Count,
            StatusHolder<SaveData>.Instance.CurrentInventorySize);
    }


    public override IEnumerator Event_CatGainAfter(int refid)
    {
        Refresh();
        yield break;
    }
    public override IEnumerator Event_InventoryChanged(int after_size)
    {
        Refresh();
        yield break;
    }
}
