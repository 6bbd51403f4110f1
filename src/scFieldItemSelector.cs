/*
 * Wires a field cat's click to selection, and its press and release to the scroll manager. A
 * click, only while this component is enabled, broadcasts the pressed item to the receivers and
 * marks it selected. Setting IsSelected toggles the marker and refreshes the item's name tag.
 */
using HDModel;
using UnityEngine;
using WELRIRIO;
using static WELRIRIO.Util;

public class scFieldItemSelector : MonoBehaviour
{
	[SerializeField]
	private scFieldItem Item;

	[SerializeField]
	private GameObject SelectObject;

	// Use this for initialization
	void Start()
	{
		GetComponent<scDraggableObject>().WhenClick += WhenClicked;
		GetComponent<scDraggableObject>().WhenPress += scEventRecverSingleton<scFieldScrollManager>.Instance.WhenPressElement;
		GetComponent<scDraggableObject>().WhenReleaseThis += scEventRecverSingleton<scFieldScrollManager>.Instance.WhenReleaseElement;
	}

	public bool IsSelected
	{
		get { return SelectObject.activeSelf; }
		set
		{
			SelectObject.SetActiveSmart(value);
			GetComponent<scFieldItem>().NameRefresh();
		}
	}

	public void WhenClicked()
	{
		if (enabled)
		{
			EventInvoker.Instance.Event_FieldItemPressed(Item);
			IsSelected = true;
		}
	}
}
