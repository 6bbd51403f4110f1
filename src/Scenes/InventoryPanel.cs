// MainScene's cat inventory: "Inventory" (scBtnInventory) shows cats owned / room and asks to enlarge it;
// scBuyInventoryConfirm shows from -> to and the price, "InventoryOK" buys, "InventoryCancel" closes.
using UnityEngine;
using static SceneKit;

public static class InventoryPanel
{
	public static void Build(Transform ui)
	{
		var btn = Make<scBtnInventory>("Inventory", ui, -280f, 240f);
		OnTap(btn, "WhenClicked");
		Set(btn, "lb_CatSize", Label("InventoryLabel", btn).gameObject.AddComponent<scLocaleObjectForUILabel>());

		var confirm = Make<scBuyInventoryConfirm>("InventoryConfirm", ui);
		confirm.Content = Obj("InventoryConfirmContent", confirm, 0f, 0f, false);
		Set(confirm, "fromTo", Label("InventoryFromTo", confirm.Content, "", 0f, 80f).gameObject.AddComponent<scLocaleObjectForUILabel>());
		Set(confirm, "lbPrice", Label("InventoryPrice", confirm.Content, "", 0f, 0f));
		Button("InventoryOK", confirm.Content, confirm, "WhenOK", -140f, -120f);
		Button("InventoryCancel", confirm.Content, confirm, "Close", 140f, -120f);
	}
}
