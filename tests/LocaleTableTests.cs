// Language switching: LocaleTable.ChangeLanguage, LocaleManager, TextManager, scLocaleObjectForUILabel, scLanguageChanger.
using System;
using System.Collections.Generic;
using System.Reflection;
using HDModel;
using Model;
using UnityEngine;
using WELRIRIO;
using Xunit;

public class LocaleTableTests : GameTest
{
	public LocaleTableTests() { NewProcess(); }

	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }

	/// What a fresh program has: LocaleManager has not read PlayerPrefs yet, the loading flag is up.
	static void NewProcess()
	{
		typeof(LocaleManager).GetField("currLanguage", BindingFlags.NonPublic | BindingFlags.Static)
			.SetValue(null, SupportedLanguages.NumberOfLanguages);
		GameInitializer.NowLoading = true;
	}

	static string Text(string key, SystemLanguage l)
	{
		return RefTable.ScriptsModel.Instance.Find(r => r.Key == key).GetString(l);
	}

	/// A label as a scene holds it: UILabel plus scLocaleObjectForUILabel with its key (null: no key).
	static UILabel Label(string key, string text = "")
	{
		var go = new GameObject("label-" + key);
		go.SetActive(false);
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		scLocaleObjectForUILabel loc = go.AddComponent<scLocaleObjectForUILabel>();
		if (key != null) loc.CurrentKey = key;
		go.SetActive(true);
		return label;
	}

	/// The loading scene's script (scConnect_main) run until its language step has relabelled the label; no server answers.
	static void StartUntilRelabelled(UILabel label)
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		new GameObject("Start").AddComponent<scConnect_main>();
		RunUntil(() => label.text.Length > 0);
	}

	[Fact]
	public void ChosenLanguageRelabelsAndSurvivesARestart()
	{
		EnginePlayer.Language = SystemLanguage.Japanese;
		UILabel cancel = Label("Cancel");
		UILabel version = Label(null, "v1.0"); // a localized label whose text the code sets: no key
		StartUntilRelabelled(cancel);
		Assert.NotEqual(Text("Cancel", SystemLanguage.English), Text("Cancel", SystemLanguage.Japanese));
		Assert.Equal(Text("Cancel", SystemLanguage.Japanese), cancel.text); // no choice yet: the system language
		Assert.Equal("v1.0", version.text);
		Assert.Equal(Defines.NotoSansFont, DynamicFontHelper.CurrentFont);
		Assert.False(Save.LocaleOverrided); // the start's own pick is not the player's choice

		// the settings' language panel: five languages, the current one marked; the player picks Korean
		new GameObject("BackButtons").AddComponent<scBackButtonStack>();
		var changer = new GameObject("LanguageChanger").AddComponent<scLanguageChanger>();
		changer.Content = new GameObject("Content");
		var items = new List<scLanguageChangeItem>();
		foreach (SystemLanguage l in new[] { SystemLanguage.Korean, SystemLanguage.English, SystemLanguage.Japanese,
				SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional }) {
			var item = new GameObject(l.ToString()).AddComponent<scLanguageChangeItem>();
			item.MyLanguage = l;
			item.Chosen = new GameObject("Chosen");
			items.Add(item);
		}
		typeof(scLanguageChanger).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(changer, items);
		scLanguageChanger.Instance.Open();
		Assert.Equal(new[] { false, false, true, false, false }, items.ConvertAll(i => i.Chosen.activeSelf));
		changer.ButtonPressed(items[0]);
		Assert.Equal(new[] { true, false, false, false, false }, items.ConvertAll(i => i.Chosen.activeSelf));
		Assert.Equal(Text("Cancel", SystemLanguage.Korean), cancel.text);
		Assert.Equal(Text("Cancel", SystemLanguage.Korean), "Cancel".LocaleIt());
		Assert.Equal(Defines.MainFont, DynamicFontHelper.CurrentFont);
		Assert.True(Save.LocaleOverrided);

		// restart with the system language still Japanese: the saved choice wins
		EnginePlayer.ResetAll();
		StatusHolder<SaveData>.RemoveInstance();
		NewProcess();
		Assert.Equal(SupportedLanguages.Korean, LocaleManager.CurrentLanguage); // PlayerPrefs "CurrentLanguage"
		cancel = Label("Cancel");
		StartUntilRelabelled(cancel);
		Assert.Equal(Text("Cancel", SystemLanguage.Korean), cancel.text);
		Assert.Equal(SystemLanguage.Korean, Save.CurrentLanguage);
	}
}
