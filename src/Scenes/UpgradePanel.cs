// MainScene's food upgrade (scUpgradeMain, opened by "FoodUpgrade" through scCommonButtonEvents) and its item
// prefab (scUpgradeItem): one row a block number; tapping the row ("00000004" ... "00131072") buys its next level.
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class UpgradePanel
{
	static scUpgradeItem itemPrefab;

	public static void Build(Transform ui)
	{
		var events = ui.GetComponentInChildren<scCommonButtonEvents>(true);
		Button("FoodUpgrade", ui, events, "OpenFoodUpgrade", -280f, -600f);

		var main = Make<scUpgradeMain>("UpgradeMain", ui);
		main.Content = Obj("UpgradeContent", main, 0f, 0f, false);
		ScrollList(main, main.Content, "Upgrade", 110f);
		Button("UpgradeClose", main.Content, main, "Close", 300f, 560f);
	}

	public static scUpgradeItem ItemPrefab()
	{
		return Asset(ref itemPrefab, () => {
			var it = Make<scUpgradeItem>("UpgradeItem", null);
			OnTap(it, "WhenClicked");
			Set(it, "btn", it.gameObject.AddComponent<HDViewController.HDButton>());
			Set(it, "sprMainIcon", Sprite("UpgradeIcon", it, "block4", 80, 80, -260f, 0f));
			Set(it, "sprUnknownIcon", Sprite("UpgradeUnknown", it, "block_unknown", 80, 80, -260f, 0f));
			Set(it, "lbTitle", Label("UpgradeTitle", it, "", -40f, 0f).gameObject.AddComponent<scLocaleObjectForUILabel>());
			Set(it, "lbPrice", Label("UpgradePrice", it, "", 220f, 0f));
			return it;
		});
	}
}
