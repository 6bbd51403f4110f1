// MainScene's nickname panel (scUserNameChanger): "ChangeNick" on the rankings opens it with the current nick in
// "NicknameInput"; "NicknameOK" sends it, "NicknameCancel" closes.
using UnityEngine;
using static SceneKit;

public static class NicknamePanel
{
	public static void Build(Transform ui)
	{
		InputForm(Make<scUserNameChanger>("NicknamePanel", ui), "Nickname");
	}
}
