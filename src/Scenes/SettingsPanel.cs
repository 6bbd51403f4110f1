// MainScene's settings (scSettingMain): the "Settings" button opens it (scCommonButtonEvents.OpenSetting).
// Music and effects: "BGMOn" shows while the music plays and turns it off, "BGMOff" turns it on ("SFXOn", "SFXOff" the same);
// "CloudSave", "CloudLoad", "Coupon" (the coupon panel), "Language" (the language panel), "Rate" (the store page),
// "SettingsStore", and "FreeCatCoin" (an ad for cat coins; "FreeCatCoinBlock" with the time left covers it while it cools down).
using UnityEngine;
using static SceneKit;

public static class SettingsPanel
{
	public static void Build(Transform ui)
	{
		var common = ui.GetComponentInChildren<scCommonButtonEvents>(true);
		Hider(Button("Settings", ui, common, "OpenSetting", 310f, 480f));

		var main = Make<scSettingMain>("SettingsPanel", ui);
		main.Content = Obj("SettingsContent", main, 0f, 0f, false);
		Set(main, "gBGMON", Button("BGMOn", main.Content, main, "BGMOFF", -150f, 400f).gameObject);
		Set(main, "gBGMOFF", Button("BGMOff", main.Content, main, "BGMON", -150f, 400f).gameObject);
		Set(main, "gSFXON", Button("SFXOn", main.Content, main, "SFXOFF", 150f, 400f).gameObject);
		Set(main, "gSFXOFF", Button("SFXOff", main.Content, main, "SFXON", 150f, 400f).gameObject);
		Button("CloudSave", main.Content, main, "CloudSave", -150f, 250f);
		Button("CloudLoad", main.Content, main, "CloudLoad", 150f, 250f);
		Button("Coupon", main.Content, main, "GoCoupon", -150f, 100f);
		Button("Language", main.Content, main, "ChangeLangauge", 150f, 100f);
		Button("Rate", main.Content, main, "GoRate", -150f, -50f);
		Button("SettingsStore", main.Content, main, "GoStore", 150f, -50f);

		var free = Button("FreeCatCoin", main.Content, main, "GoFreeCatCoin", 0f, -200f);
		var block = Sprite("FreeCatCoinBlock", free, "block_cooldown", 300, 100);
		block.gameObject.SetActive(false);
		Set(main, "gBlockAdv", block.gameObject);
		Set(main, "lbAdvLeftTime", Label("FreeCatCoinTime", block));

		Button("SettingsClose", main.Content, main, "Close", 300f, 580f);
	}
}
