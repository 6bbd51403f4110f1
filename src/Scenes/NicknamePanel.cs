// MainScene's nickname panel (scUserNameChanger): "ChangeNick" on the rankings opens it with the current nick in
// "NicknameInput"; "NicknameOK" sends it, "NicknameCancel" closes.
using UnityEngine;
using static SceneKit;

public static class NicknamePanel
{
	public static void Build(Transform ui)
	{
		var changer = Make<scUserNameChanger>("NicknamePanel", ui);
		changer.Content = Obj("NicknameContent", changer, 0f, 0f, false);
		Sprite("NicknameBackground", changer.Content, "popup_back", 600, 400);
		Set(changer, "lb_input", Label("NicknameInput", changer.Content, "", 0f, 60f));
		Caption(Button("NicknameOK", changer.Content, changer, "WhenSubmit", -140f, -120f), "OK");
		Caption(Button("NicknameCancel", changer.Content, changer, "Close", 140f, -120f), "Cancel");
	}

	// a button's caption, in the current language (scLocaleObjectForUILabel with the Scripts key)
	public static void Caption(UIButton button, string key)
	{
		var label = Label(button.name + "Label", button, key);
		label.gameObject.AddComponent<scLocaleObjectForUILabel>().CurrentKey = key;
	}
}
