// MainScene's language panel (scLanguageChanger): "Language" in the settings opens it; tapping "LanguageKorean",
// "LanguageEnglish", "LanguageJapanese", "LanguageChineseSimplified" or "LanguageChineseTraditional" switches the
// game's language (its "Chosen" mark follows); "LanguageClose" closes.
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static class LanguagePanel
{
	public static void Build(Transform ui)
	{
		var changer = Make<scLanguageChanger>("LanguagePanel", ui);
		changer.Content = Obj("LanguageContent", changer, 0f, 0f, false);
		var items = new List<scLanguageChangeItem> {
			Item(changer, SystemLanguage.Korean, "한국어", 0),
			Item(changer, SystemLanguage.English, "English", 1),
			Item(changer, SystemLanguage.Japanese, "日本語", 2),
			Item(changer, SystemLanguage.ChineseSimplified, "简体中文", 3),
			Item(changer, SystemLanguage.ChineseTraditional, "繁體中文", 4) };
		Set(changer, "items", items);
		Caption(Button("LanguageClose", changer.Content, changer, "Close", 0f, -340f), "OK");
	}

	// an item shows its language's own name; its tap runs ButtonPressed(item) (NGUI: the delegate's parameter)
	static scLanguageChangeItem Item(scLanguageChanger changer, SystemLanguage l, string name, int i)
	{
		var button = Button("Language" + l, changer.Content, null, null, 0f, 280f - i * 120f);
		var item = button.gameObject.AddComponent<scLanguageChangeItem>();
		item.MyLanguage = l;
		Label("Language" + l + "Name", button, name);
		item.Chosen = Label("Language" + l + "Chosen", button, "(chosen)", -200f, 0f).gameObject;   // the check mark
		EventDelegate.Add(button.onClick, () => changer.ButtonPressed(item));
		return item;
	}
}
