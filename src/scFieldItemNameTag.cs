/*
 * Shows a cat's name on a background sized to the label plus 10 by 4. SetName with an int looks up
 * the name stored for that RefID in the current language from the save data.
 */
using HDModel;
using UnityEngine;
using WELRIRIO;

public class scFieldItemNameTag : MonoBehaviour
{
	public int RefID;
	public GameObject Content;

	[SerializeField]
	private UILabel lbName;

	[SerializeField]
	private UISprite sprBack;

	void SetName(string _name)
	{
		lbName.text = _name;
		sprBack.width = lbName.width + 10;
		sprBack.height = lbName.height + 4;
	}

	public void RemoveName()
	{
		Show(false);
	}

	public void SetName(int _RefID)
	{
		RefID = _RefID;
		SetName(StatusHolder<SaveData>.Instance.CatNames.GetNameCurrentLanguage(RefID));
	}

	public void Show(bool b)
	{
		Content.SetActiveSmart(b);
	}
}
