// MainScene's ads and banners: the AdMob banner at the bottom (scGoogleAdmobManager, scGoogleAdmobOnOff), the house
// banner (scBannerTop with one scSingleBanner, a picture per language) that "MoreGames" opens, and the "Offerwall" button.
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;
using static SceneKit;

/// <summary>
/// Built after MainScene has made scCommonButtonEvents and scBannerDisplayer under the same root,
/// because Build looks both up there and wires buttons to them.
/// </summary>
public static class Banners
{
	public static void Build(Transform ui)
	{
		// The true argument also searches inactive children, so both components are found even
		// while their objects are hidden.
		var common = ui.GetComponentInChildren<scCommonButtonEvents>(true);
		var displayer = ui.GetComponentInChildren<scBannerDisplayer>(true);

		Make<scGoogleAdmobManager>("AdmobManager", ui);
		var onOff = Make<scGoogleAdmobOnOff>("AdmobOnOff", ui);
		// The positioner and the background share y -600; on the 720 x 1280 screen the 80-high
		// background spans -640 to -560, which is the bottom strip.
		Set(onOff, "admobPositioner", Obj("AdBannerPosition", onOff, 0f, -600f).transform);
		Set(onOff, "admobBackground", Sprite("AdBannerBackground", onOff, "banner_back", 720, 80, 0f, -600f).gameObject);
		Set(onOff, "maincam", Make<Camera>("UICamera", ui));

		Button("MoreGames", ui, displayer, "ShowHoneyDewBanner", 140f, 60f);
		Button("Offerwall", ui, common, "OpenOfferwall", 280f, 60f);

		var top = Make<scBannerTop>("BannerTop", ui);
		// The content starts inactive, so the house banner and its two buttons stay hidden until
		// scBannerTop shows them.
		top.Content = Obj("BannerTopContent", top, 0f, 400f, false);
		var banner = Make<scSingleBanner>("HouseBanner", top.Content);
		banner.URL = "https://play.google.com/store/apps/details?id=com.syvezo.cat2048_2";
		banner.Content = Obj("HouseBannerContent", banner, 0f, 0f, false);
		Set(banner, "GKorean", Texture("BannerKorean", banner.Content, 700, 200).gameObject);
		Set(banner, "GEng", Texture("BannerEnglish", banner.Content, 700, 200).gameObject);
		Set(banner, "GJpn", Texture("BannerJapanese", banner.Content, 700, 200).gameObject);
		Set(banner, "GCNSimple", Texture("BannerChineseSimplified", banner.Content, 700, 200).gameObject);
		Set(banner, "GCNTradtional", Texture("BannerChineseTraditional", banner.Content, 700, 200).gameObject);
		top.Banners = new List<scSingleBanner> { banner };
		// With no position given, BannerClick sits at the centre over the pictures. Close at (320,
		// 110) lands near the top right corner of the 700 x 200 picture, which spans ±350 by ±100.
		Button("BannerClick", top.Content, top, "BannerClicked");
		Button("BannerClose", top.Content, top, "Close", 320f, 110f);
	}
}
