/*
 * Shows and buys one food upgrade for block number MyNumber. Refresh reads the level, price and
 * Fish balance to show the current and next satiety and to enable the button. It also shows the
 * block icon only if that block has been reached. A click recomputes this, spends Fish and adds
 * one level when allowed, then asks scUpgradeMain to refresh every row.
 */
using UnityEngine;
using WELRIRIO;
using Model;
using HDModel;
public class scUpgradeItem : MonoBehaviour
{
    public GameObject Content;
    [SerializeField]
    HDViewController.HDButton btn;
    [SerializeField]
    scLocaleObjectForUILabel lbTitle;
    [SerializeField]
    UILabel lbPrice;
    [SerializeField]
    UISprite sprMainIcon;
    [SerializeField]
    UISprite sprUnknownIcon;
    public int MyNumber;

    public void Refresh()
    {
        int cur = StatusHolder<SaveData>.Instance.GetUpgardeLevel(MyNumber);
        int next = cur + 1;

        int price = StatusHolder<SaveData>.Instance.GetUpgradePrice(MyNumber);

        int cur_sati = RefTable.GetSatietyPointForNumber(cur, MyNumber);
        // Past the max level the next satiety repeats the current one; e.g. max 10 at level 10
        // checks 11.
        int next_sati = next > RefTable.UpgradeMaxLevel.Value ? cur_sati : RefTable.GetSatietyPointForNumber(next, MyNumber);
        
        // Positive when Fish is below the price; e.g. price 500 with 320 Fish gives 180, which
        // disables the button.
        long shortage = price - StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.Fish);

        bool max_reach = next > RefTable.UpgradeMaxLevel.Value;


        sprMainIcon.spriteName = "block" + MyNumber;
        // The real icon shows only once ReachedMaxBlockNumber is at least MyNumber; otherwise the
        // unknown icon shows.
        sprMainIcon.SetActiveSmart(StatusHolder<SaveData>.Instance.ReachedMaxBlockNumber >= MyNumber);
        sprUnknownIcon.SetActiveSmart(StatusHolder<SaveData>.Instance.ReachedMaxBlockNumber < MyNumber);
        btn.SetEnable(!max_reach && !(shortage > 0));
        

        if (max_reach)
        {
            lbTitle.SetTerm("FoodUpgradeMaxLevelDetail", cur_sati);
            lbPrice.text = "UpgradeFoodButtonTextForMaxLevel".LocaleIt();
        }
        else
        {
            lbTitle.SetTerm("FoodUpgradeItemDetail", cur_sati, next_sati );
            lbPrice.text = price.ToString();
        }
    }

    public void WhenClicked()
    {
        // Refresh runs first so the check below uses the current balance and level.
        Refresh();
        if (btn.enabled)
        {
            int price = StatusHolder<SaveData>.Instance.GetUpgradePrice(MyNumber);
            StatusHolder<SaveData>.Instance.AddMoney(Defines.ResourceType.Fish, -price);
            int prev_upgrade = StatusHolder<SaveData>.Instance.GetUpgardeLevel(MyNumber);
            StatusHolder<SaveData>.Instance.AddUpgradeLevel(MyNumber, 1);
        }
        // All rows are refreshed, since spending Fish can change which ones are affordable.
        scUpgradeMain.Instance.RefreshAll();
    }

    public void Init(int number)
    {
        MyNumber = number;
        Refresh();
    }
}
