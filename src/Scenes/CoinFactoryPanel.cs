// MainScene's coin factory: "CoinFactory" (scBtnInterstitial; shown once play is ready, its notice
// "CoinFactoryNoty" while a prize waits) opens scCoinFactory: the play time left or the prize, "CoinFactoryReceive".
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class CoinFactoryPanel
{
	public static void Build(Transform ui)
	{
		var holder = Make<scBtnInterstitial>("CoinFactoryButton", ui, 280f, 240f);
		var real = Button("CoinFactory", holder, holder, "WhenClicked");
		Set(holder, "GrealBtn", real.gameObject);
		Set(holder, "GNoty", Label("CoinFactoryNoty", real, "!", 30f, 30f).gameObject);

		var factory = Make<scCoinFactory>("CoinFactoryPanel", ui);
		factory.Content = Obj("CoinFactoryContent", factory, 0f, 0f, false);
		Set(factory, "lbToadyLeftPlaytime", Label("CoinFactoryPlayTime", factory.Content, "", 0f, 80f).gameObject.AddComponent<scLocaleObjectForUILabel>());
		Set(factory, "lbTodayLeftCoinCount", Label("CoinFactoryLeft", factory.Content, "", 0f, 20f).gameObject.AddComponent<scLocaleObjectForUILabel>());
		var receive = Button("CoinFactoryReceive", factory.Content, factory, "OnReceiveClicked", 0f, -100f);
		Set(factory, "btnReceive", receive.gameObject.AddComponent<HDViewController.HDButton>());
		Button("CoinFactoryClose", factory.Content, factory, "Close", 300f, 300f);
	}
}
