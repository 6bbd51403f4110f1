// MainScene's food upgrade (scUpgradeMain, opened by "FoodUpgrade" through scCommonButtonEvents) and its item
// prefab (scUpgradeItem): one row a block number; tapping the row ("00000004" ... "00131072") buys its next level.
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class UpgradePanel
{
	static scUpgradeItem item;

	public static void Build(Transform ui)
	{
		var events = ui.GetComponentInChildren<scCommonButtonEvents>(true);
		Button("FoodUpgrade", ui, events, "OpenFoodUpgrade", -280f, -600f);

		var main = Make<scUpgradeMain>("UpgradeMain", ui);
		main.Content = Obj("UpgradeContent", main, 0f, 0f, false);
		var scroll = Make<UIScrollView>("UpgradeScroll", main.Content);
		var grid = Make<UIGrid>("UpgradeGrid", scroll, 0f, 400f);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 110f;
		Set(main, "scrollView", scroll);
		Set(main, "grid", grid);
		Set(main, "DeletedChildrens", Obj("UpgradeDeleted", main, 0f, 0f, false).transform);
		Button("UpgradeClose", main.Content, main, "Close", 300f, 560f);
	}

	// The item prefab (an asset, built once; rebuilt after EnginePlayer.ResetAll destroyed it).
	public static scUpgradeItem ItemPrefab()
	{
		if (item != null)
			return item;
		bool was = EnginePlayer.CreatingAssets;
		EnginePlayer.CreatingAssets = true;
		try {
			item = Make<scUpgradeItem>("UpgradeItem", null);
			On(item.gameObject.AddComponent<UIButton>().onClick, item, "WhenClicked");
			Set(item, "btn", item.gameObject.AddComponent<HDViewController.HDButton>());
			Set(item, "sprMainIcon", Sprite("UpgradeIcon", item, "block4", 80, 80, -260f, 0f));
			Set(item, "sprUnknownIcon", Sprite("UpgradeUnknown", item, "block_unknown", 80, 80, -260f, 0f));
			Set(item, "lbTitle", Label("UpgradeTitle", item, "", -40f, 0f).gameObject.AddComponent<scLocaleObjectForUILabel>());
			Set(item, "lbPrice", Label("UpgradePrice", item, "", 220f, 0f));
		}
		finally {
			EnginePlayer.CreatingAssets = was;
		}
		return item;
	}
}
