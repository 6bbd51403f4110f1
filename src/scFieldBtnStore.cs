/*
 * Shows a notification badge while any store item that is paid for by watching an advertisement
 * and has a positive cooldown can be bought again. The items are chosen once at Start. The check
 * runs again after a rewarded video closes, after a purchase finishes, and every three seconds
 * while the game is ready to play.
 */
using System.Collections.Generic;
using HDModel;
using UnityEngine;
using WELRIRIO;
using static WELRIRIO.Defines;
using static WELRIRIO.RefTable;
using static WELRIRIO.Util;

public class scFieldBtnStore : scEventRecver
{
	[SerializeField]
	private GameObject gNoty;

	private List<StoreDataRow> notyItems;

	private float accumtime = 0;
	
	private void Start()
	{
		notyItems = NonMonoSingleton<StoreModel>.Instance.FindAll(v => v.PriceType == WELRIRIO.Defines.StorePriceType.ViewAdvertisement && v.Cooldown.TotalSeconds > 0);
	}

	public override System.Collections.IEnumerator Event_RewardedVideoClosed()
	{
		RefreshNow();
		
		yield break;
	}

	public override System.Collections.IEnumerator Event_PurchaseProcessFinished(string goods_unique_id, bool buy_ok)
	{
		RefreshNow();

		yield break;
	}
	
	public void RefreshNow()
	{
		if (scGameManager.Instance.Initialized)
		{			
			bool anynoty = false;
			foreach (var v in notyItems)
			{
				// The badge turns on at the first item whose cooldown the purchase log reports as
				// passed, and the loop stops there.
				if (StatusHolder<SaveData>.Instance.CooldownedPurchaseLog.CanBuy(v.Index.Value, v.Cooldown))
				{
					anynoty = true;
					break;
				}
			}

			gNoty.SetActiveSmart(anynoty);
		}
	}

	private void Update()
	{
		if (!scGameManager.ReadyToPlay)
		{
			gNoty.SetActiveSmart(false);
            // Setting the timer to 3 makes the first frame after play becomes ready push it past
            // 3, so the badge refreshes at once instead of three seconds later.
            accumtime = 3;
			return;
		}

		accumtime += Time.deltaTime;
		if (accumtime > 3)
		{
			RefreshNow();
			accumtime = 0;
		}
	}
	
}
