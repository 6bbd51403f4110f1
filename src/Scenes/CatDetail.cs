// MainScene's cat detail panel (scCatDetailInfo) and the cat name changer (scCatNameChanger) it opens.
// "CatDetailPicture" plays the cat's attack; "CatRename" opens the name changer, whose input label is "CatNameInput"
// ("CatNameOK" stores the name, "CatNameCancel" closes); "CatNameReset" (only for a renamed cat) asks to restore it.
using UnityEngine;
using static SceneKit;

public static class CatDetail
{
	public static void Build(Transform ui)
	{
		var info = Make<scCatDetailInfo>("CatDetail", ui);
		var content = Obj("CatDetailContent", info, 0f, 0f, false);
		info.Content = content;
		var picture = Button("CatDetailPicture", content, info, "WhenCatTouched", 0f, 180f);
		Set(info, "spi", picture.gameObject.AddComponent<scSpineRenderController>());
		Set(info, "lb_CatName", Label("CatDetailName", content, "", 0f, 20f));
		Set(info, "lb_Level", Label("CatDetailLevel", content, "", 0f, -30f));
		Set(info, "lb_Ability", Label("CatDetailAbility", content, "", 0f, -90f));
		Button("CatRename", content, info, "WhenNameChangePressed", -120f, -250f);
		Set(info, "btnNameReset", Button("CatNameReset", content, info, "WhenNameResetPressed", 120f, -250f).gameObject);
		Button("CatDetailClose", content, info, "Close", 260f, 360f);

		InputForm(Make<scCatNameChanger>("CatNameChanger", ui), "CatName");
	}
}
