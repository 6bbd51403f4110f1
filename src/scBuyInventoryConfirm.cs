/*
 * Confirmation dialog for buying the next inventory level with Fish. Open shows the capacity
 * change and the price, but only below HomeMaxLevel, and registers Close on the back-button stack.
 * WhenOK checks the balance again, then either pays, raises the level, saves and notifies, or
 * reports the shortfall. It closes the dialog in both cases.
 */
using UnityEngine;
using HDModel;
using WELRIRIO;
using static WELRIRIO.Defines;
using static WELRIRIO.RefTable;
using static WELRIRIO.Util;
using UnityObject = UnityEngine.Object;

public class scBuyInventoryConfirm : scSingleToneForMB<scBuyInventoryConfirm>
{
    public GameObject Content;

    [SerializeField] private scLocaleObjectForUILabel fromTo;

    [SerializeField] private UILabel lbPrice;

    public void Open()
    {
        int currentlevel = StatusHolder<SaveData>.Instance.InventoryUpgradeLevel;
        // At the maximum level Open does nothing: the panel stays hidden and nothing is pushed on
        // the back-button stack.
        if (currentlevel < RefTable.HomeMaxLevel.Value)
        {
            fromTo.SetTerm("InventoryUpgradeFromTo", RefTable.CurrentMaxInventory(currentlevel),
                RefTable.CurrentMaxInventory(currentlevel + 1));
            
            lbPrice.text = RefTable.CurrentInventoryUpgradePrice(currentlevel).ToString("N0");
            Content.SetActiveSmart(true);
            
            scBackButtonStack.Instance.PushBackbuttonAction(this, Close);
        }
    }

    public void WhenOK()
    {
        int currentlevel = StatusHolder<SaveData>.Instance.InventoryUpgradeLevel;
        // The price is recomputed from the saved level instead of reusing the displayed text.
        int price = RefTable.CurrentInventoryUpgradePrice(currentlevel);
        if (StatusHolder<SaveData>.Instance.GetMoney(ResourceType.Fish) >= price)
        {
            StatusHolder<SaveData>.Instance.AddMoney(ResourceType.Fish, -price);
            StatusHolder<SaveData>.Instance.InventoryUpgradeLevel++;
            // The save runs right after payment and the level increase, before any UI or event
            // reacts.
            StatusHolder<SaveData>.Instance.SaveAllDataNow();
            int maxinventory = RefTable.CurrentMaxInventory(StatusHolder<SaveData>.Instance.InventoryUpgradeLevel);

            scMessageNoty.Instance.MessageStart("InventoryUpgraded".LocaleIt(maxinventory));
            SingleTone<EventInvoker>.Instance.Event_InventoryChanged(maxinventory);
        }
        else
        {
            // The message shows the missing amount: a price of 500 with 320 Fish shows 180.
            scMessageNoty.Instance.MessageStart("InventoryUpgradeNotEnoughMoney".LocaleIt(price-StatusHolder<SaveData>.Instance.GetMoney(ResourceType.Fish)));
        }

        Close();
    }

    public void Close()
    {
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
        Content.SetActiveSmart(false);
    }
}
