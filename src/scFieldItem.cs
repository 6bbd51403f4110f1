/*
 * Represents one cat on the field. It holds the cat's CatInfo, builds its Spine animation from
 * that data, places it at the stored field position and opens the cat detail popup when clicked.
 * The name tag is shown for the selected cat while the field UI is showing, unless
 * AlwaysShowNameTag or AlwaysHideNameTag forces it. Each override clears the other, and selection
 * and screenshot events leave a forced tag alone. Initialize supplies the CatInfo that RefID,
 * InstanceID and Direction read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HDModel;
using WELRIRIO;
using static WELRIRIO.Defines;


public class scFieldItem : scEventRecver
{
	public GameObject Content;

	[SerializeField]
	private Transform PivotForPortrait;

	[SerializeField]
	private scSpineRenderController sp_controller;

	[SerializeField]
	private scFieldItemNameTag NameTag;

	[SerializeField]
	private scFieldItemSelector MySelector;
	
	public CatInfo CInfo;


	/// <summary>
	/// RefID and InstanceID both return -1 until Initialize sets CInfo.
	/// </summary>
	public int RefID
	{
		get
		{
			if (CInfo == null)
				return -1;

			return CInfo.RefID;
		}
	}

	public long InstanceID
	{
		get
		{
			if (CInfo == null)
				return -1;

			return CInfo.InstanceID;
		}
	}
	
	/// <summary>
	/// While either flag is true, the selection and screenshot events skip the name tag.
	/// </summary>
	bool showoverrided = false;
	bool hideoverrided = false;
	public void AlwaysShowNameTag(bool b) //없으면 팝업 열었을때 문제가 발생함(이미실행중여도 다시 false로 바뀜)
	{
		hideoverrided = false;
		showoverrided = b;

		if(showoverrided)
        {
			NameTag.Show(true);
        }
		else
        {
			// Without the override the default rule applies: the tag shows only for the saved
			// selected cat and only while the field UI hide switch reports showing.
			NameTag.Show(InstanceID == StatusHolder<SaveData>.Instance.SelectedCatInstanceID && scEventRecverSingleton<scFieldUIHideSwitch>.Instance.IsShowing);
        }

	}

	public void AlwaysHideNameTag(bool b)
    {
		showoverrided = false;
		hideoverrided = b;

		if (hideoverrided)
		{
			NameTag.Show(false);
		}
		else
		{
			NameTag.Show(InstanceID == StatusHolder<SaveData>.Instance.SelectedCatInstanceID && scEventRecverSingleton<scFieldUIHideSwitch>.Instance.IsShowing);
		}
	}

	// Use this for initialization
	void Start()
	{
		GetComponent<scDraggableObject>().WhenClick += WhenClicked;
	}

	public void WhenClicked()
	{
		scSingleToneForMB<scCatDetailInfo>.Instance.Open(CInfo);
	}

	public override IEnumerator Event_LeaveScreenshotMode()
	{
		if (!showoverrided && !hideoverrided)
		{
			// Leaving screenshot mode restores the tag for the selected cat without checking the
			// hide switch.
			NameTag.Show(InstanceID == StatusHolder<SaveData>.Instance.SelectedCatInstanceID);
		}
		yield break;
	}

	public override IEnumerator Event_EnterScreenshotMode()
	{
		if (!showoverrided && !hideoverrided)
		{
			NameTag.Show(false);
		}
		yield break;
	}

	/// <summary>
	/// Every field item receives this event. The pressed one records itself as the saved selection
	/// and as the manager's SelectedCat, and every other item deselects.
	/// </summary>
	public override IEnumerator Event_FieldItemPressed(scFieldItem fi)
	{
		if (fi == this)
		{
			StatusHolder<SaveData>.Instance.SelectedCatInstanceID = CInfo.InstanceID;
			scEventRecverSingleton<scFieldItemSelectorManager>.Instance.SelectedCat = this;
		}

		MySelector.IsSelected = fi == this;

		if (!showoverrided && !hideoverrided)
		{
			// This runs after the selector's setter has called NameRefresh, so this call decides
			// the tag.
			NameTag.Show(fi == this);
		}

		yield break;
	}

	/// <summary>
	/// CountOf means no override, and the getter then returns the direction stored in CatInfo.
	/// </summary>
	CharacterDirection dir = CharacterDirection.CountOf;

	public CharacterDirection Direction {
		get {
			switch (dir) {
			case CharacterDirection.CountOf:
				return CInfo.Direction;
			default:
				return dir;
			}
		}
		set {
			var old = dir;
			dir = value;
			switch (dir) {
			case CharacterDirection.CountOf:
				PivotForPortrait.transform.localScale = Vector3.one;
				break;
			default:
				// Without CatInfo there is no stored direction to compare against, so the override
				// falls back to CountOf.
				if(CInfo == null)
                {
					dir = CharacterDirection.CountOf;
				}
				else if (CInfo.Direction == dir) {
					PivotForPortrait.transform.localScale = Vector3.one;
					sp_controller.Sync();
				} else {
					// The portrait is mirrored on X when it must face away from its stored
					// direction. For example, stored ToLeft and set to ToRight gives scale
					// (-1,1,1). The Spine controller is then synced.
					PivotForPortrait.transform.localScale = new Vector3(-1, 1, 1);
					sp_controller.Sync();
				}
				break;
			}
		}
	}

	public void ChangeAnimationBasic(string animation_name, bool replace_now = false)
	{
		sp_controller.SetAnimationBasic(animation_name, replace_now);
	}

	public void ChangeAnimationOnce(string animation_name, string after_base = "")
	{
		sp_controller.SetAnimationOnce(animation_name);
		// An empty after_base leaves the base animation untouched.
		if (!string.IsNullOrEmpty(after_base))
			sp_controller.SetAnimationBasic(after_base);
	}

	public string CurrentAni()
	{
		return sp_controller.CurrentAni;
	}

	public void Initialize(CatInfo ci)
	{
		CInfo = ci;
		sp_controller.Create(CInfo.Data_Raw.prefabName, CInfo.Data_Raw.prefabSkin, SpineAnimationName.Waiting,
			100, scSpineRenderStage.Pair.ScaleSync.X, true);
		transform.localPosition = new Vector3(CInfo.PosInEvo.x, CInfo.PosInEvo.y);
		// The object name is "Cat" plus the RefID padded to six digits, so RefID 42 gives
		// Cat000042.
		name = "Cat" + ci.RefID.ToString("000000");

		NameRefresh();
	}

	public void NameRefresh()
    {
		// Before Initialize this does nothing. After it, the order of precedence is forced show,
		// then forced hide, then the default rule.
		if (CInfo != null)
		{
			if (showoverrided)
			{
				NameTag.Show(true);
			}
			else if (hideoverrided)
			{
				NameTag.Show(false);
			}
			else
			{
				NameTag.Show(InstanceID == StatusHolder<SaveData>.Instance.SelectedCatInstanceID && scEventRecverSingleton<scFieldUIHideSwitch>.Instance.IsShowing);
			}

			NameTag.SetName(CInfo.RefID);
		}
	}
}
