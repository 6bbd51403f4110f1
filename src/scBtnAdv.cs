/*
 * Looks up the store row with unique index "cat.av.1" on start and, on click, sends it to
 * scStorePurchase with this object as the effect origin, then refreshes the sibling
 * scFieldBtnStore.
 */
using UnityEngine;
using WELRIRIO;
using HDModel;
public class scBtnAdv : MonoBehaviour
{
    [SerializeField]
    HDViewController.HDButton btn;
    RefTable.StoreDataRow notyItem;
    // Use this for initialization
    void Start()
    {
        notyItem = NonMonoSingleton<RefTable.StoreModel>.Instance.Find((v) => v.UniqueIndex == "cat.av.1");
        GetComponent<scFieldBtnStore>().RefreshNow();
    }

    public void WhenClicked()
    {
        scStorePurchase.PurchaseInfo info = new scStorePurchase.PurchaseInfo();
        info.Item = notyItem;
        info.MoveFrom = this.gameObject;
        // PurchasingProcess returns a coroutine handle, which is not awaited here.
        scStorePurchase.Instance.PurchasingProcess(info);
        
        GetComponent<scFieldBtnStore>().RefreshNow();
    }

}
