// MainScene's store: the "Store" button (scFieldBtnStore's notice), the free-coin ad button (scBtnAdv), the cat gacha
// button (scBtnCatGacha), the store panel (scStoreMain with one scStoreSingleItem per Store row) and its prefabs:
// the store item (Small and Larg layouts; tapping an item "<9-digit Store index>0" buys it).
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class Store
{
	static scStoreSingleItem itemPrefab;

	public static void Build(Transform ui)
	{
		var common = ui.GetComponentInChildren<scCommonButtonEvents>(true);

		// the field's buttons, between the mission and the board
		var store = Button("Store", ui, common, "OpenStore", -280f, 60f);
		var storeNoty = store.gameObject.AddComponent<scFieldBtnStore>();
		Set(storeNoty, "gNoty", Sprite("StoreNoty", store, "noty", 30, 30, 40f, 40f).gameObject);

		var adv = Obj("FreeCoin", ui, -140f, 60f);
		var advNoty = adv.AddComponent<scFieldBtnStore>();
		var advBtn = adv.AddComponent<scBtnAdv>();
		OnTap(advBtn, "WhenClicked");
		Set(advNoty, "gNoty", Sprite("FreeCoinNoty", adv, "noty", 30, 30, 40f, 40f).gameObject);

		var gacha = Make<scBtnCatGacha>("CatGacha", ui, 0f, 60f);
		OnTap(gacha, "GachaClicked");
		Set(gacha, "lb_price", Label("CatGachaPrice", gacha, "", 0f, -40f));
		Set(gacha, "Shiner", Sprite("CatGachaShine", gacha, "shine", 120, 120).gameObject);
		Set(gacha, "ActualButton", Sprite("CatGachaReady", gacha, "btn_gacha", 100, 100).gameObject);
		var tween = gacha.gameObject.AddComponent<TweenPosition>();
		tween.enabled = false;
		Set(gacha, "TweenForOK", tween);

		// the panel
		var main = Make<scStoreMain>("StoreMain", ui);
		main.Content = Obj("StoreContent", main, 0f, 0f, false);
		ScrollList(main, main.Content, "Store", 120f);
		Set(main, "RemoveBannerWhenPurchase", Sprite("StoreRemoveAds", main.Content, "store_removeads", 300, 60, 0f, -520f).gameObject);
		Button("StoreClose", main.Content, main, "Close", 300f, 580f);
	}

	public static scStoreSingleItem ItemPrefab()
	{
		return Asset(ref itemPrefab, Item);
	}

	static scStoreSingleItem Item()
	{
		var item = Make<scStoreSingleItem>("StoreItem", null);
		OnTap(item, "WhenBuyClicked");
		item.Content = item.gameObject;   // the cells a cat row adds after it stay hidden
		Set(item, "Small", Layout("Small", item, false));
		Set(item, "Larg", Layout("Larg", item, true));
		return item;
	}

	// A layout: the goods (an icon, or for a cat its picture and name), the price and its icon (one per
	// Defines.StorePriceType), the limit, the discount, "sold out" and the cooldown.
	static scStoreSingleItem.Layouts Layout(string name, Component parent, bool large)
	{
		var l = new scStoreSingleItem.Layouts();
		l.Content = Obj(name, parent, 0f, 0f, !large);
		if (large) {
			l.spiGoodsIcon = Make<scSpineRenderController>("CatPicture", l.Content, -200f, 0f);
			l.lb_ItemName = Label("ItemName", l.Content, "", 0f, 40f);
		}
		else
			l.sprGoodsIcon = Sprite("GoodsIcon", l.Content, "", 80, 80, -250f, 0f);
		l.lbAmount = Label("Amount", l.Content, "", 0f, 0f);
		l.lbPrice = Label("Price", l.Content, "", 230f, 0f);
		string[] icons = { "PriceFree", "PriceCatCoin", "PriceFish", "PriceAd", "PriceCash" };
		l.PriceIcons = new GameObject[icons.Length];
		for (int i = 0; i < icons.Length; i++)
			l.PriceIcons[i] = Sprite(icons[i], l.Content, "icon_" + icons[i].Substring(5).ToLowerInvariant(), 30, 30, 170f, 0f).gameObject;
		l.lbLimitedPurchase = Label("Limit", l.Content, "", 0f, -35f);
		l.AlreadyBought = Sprite("SoldOut", l.Content, "soldout", 600, 100, 0f, 0f).gameObject;
		l.AlreadyBought.SetActive(false);
		l.DiscountObject = Obj("DiscountTag", l.Content, -300f, 40f, false);
		l.lbDiscountPercentage = Label("Discount", l.DiscountObject);
		l.GCooldown = Obj("Cooldown", l.Content, 0f, 0f, false);
		l.lb_cooldown = Label("CooldownLabel", l.GCooldown);
		return l;
	}
}
