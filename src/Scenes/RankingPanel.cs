// MainScene's rankings (scRankingMain): the "Ranking" button opens it (scCommonButtonEvents.OpenRanking) on the 2048 score;
// the tabs "RankingTabScore" and "RankingTabCats" switch (scRankingTab), "MyRanking" is the player's own line,
// "RankingRefresh" asks for the list now (scRankingRefresher.QueryRefresh, which also refreshes it on its own),
// "ChangeNick" opens the nickname panel. The list's asset (scPrefabs.PrefabRankingSingleItem) is one scRankingSingleItem.
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class RankingPanel
{
	static scRankingSingleItem itemPrefab;

	public static void Build(Transform ui)
	{
		var common = ui.GetComponentInChildren<scCommonButtonEvents>(true);
		Hider(Button("Ranking", ui, common, "OpenRanking", -310f, 380f));

		var main = Make<scRankingMain>("RankingPanel", ui);
		var refresher = main.gameObject.AddComponent<scRankingRefresher>();
		main.Content = Obj("RankingContent", main, 0f, 0f, false);
		Set(main, "lb_myRanking", Label("MyRanking", main.Content, "", 0f, 500f));
		ScrollList(main, main.Content, "Ranking", 90f);
		Set(main, "TheresNoRankingHere", Sprite("RankingEmpty", main.Content, "ranking_empty", 400, 100).gameObject);
		Set(main, "lsTabs", new List<scRankingTab> {
			Tab("RankingTabScore", main.Content, Defines.RankingType.Cat2048Score, -150f),
			Tab("RankingTabCats", main.Content, Defines.RankingType.CatCollectionRanking, 150f) });

		Button("RankingRefresh", main.Content, refresher, "QueryRefresh", -200f, -560f);
		Button("ChangeNick", main.Content, common, "OpenNicknameChange", 200f, -560f);
		Button("RankingClose", main.Content, main, "Close", 300f, 580f);
	}

	static scRankingTab Tab(string name, GameObject parent, Defines.RankingType rt, float x)
	{
		var tab = Make<scRankingTab>(name, parent, x, 560f);
		OnTap(tab, "WhenClicked");
		tab.MyRankingType = rt;
		tab.Chosen = Label(name + "Chosen", tab, "(chosen)").gameObject;   // the chosen tab's mark
		return tab;
	}

	// One ranker: medals for the first three, the rank, "nick : score", and the mark on the player's own line.
	public static scRankingSingleItem ItemPrefab()
	{
		return Asset(ref itemPrefab, () => {
			var item = Make<scRankingSingleItem>("RankingItem", null);
			var medals = new GameObject[3];
			for (int i = 0; i < 3; i++)
				medals[i] = Sprite("RankingMedal" + (i + 1), item, "medal" + (i + 1), 60, 60, -300f, 0f).gameObject;
			Set(item, "RankingIcons", medals);
			Set(item, "lbRanking", Label("RankingNumber", item, "", -300f, 0f));
			Set(item, "lbText", Label("RankingText", item, "", 40f, 0f));
			Set(item, "gMyself", Label("RankingMe", item, "(me)", 300f, 0f).gameObject);   // the mark on the player's own line
			return item;
		});
	}
}
