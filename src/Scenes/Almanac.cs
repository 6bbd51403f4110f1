// MainScene's almanac (scAlmanacMain): the "Almanac" button on the field opens it (scCommonButtonEvents.OpenAlmanac);
// its grid holds a line per grade and rows of five cats (scAlmanacSingleItem, scAlmanacSingleCat): an owned cat shows
// "Lv.N", an unknown one only "AlmanacUnknown"; tapping "AlmanacCat0".."AlmanacCat4" opens the cat's detail.
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class Almanac
{
	static scAlmanacSingleItem itemPrefab;

	public static void Build(Transform ui)
	{
		var common = ui.GetComponentInChildren<scCommonButtonEvents>(true);
		Hider(Button("Almanac", ui, common, "OpenAlmanac", -310f, 480f));

		var almanac = Make<scAlmanacMain>("AlmanacPanel", ui);
		var content = Obj("AlmanacContent", almanac, 0f, 0f, false);
		almanac.Content = content;
		ScrollList(almanac, content, "Almanac", 140f);
		Button("AlmanacClose", content, almanac, "Close", 300f, 580f);
	}

	// The grid's item asset (scPrefabs.PrefabAlmanacSingleItem): a grade's line, or a row of five cats with the
	// full-line buff text.
	public static scAlmanacSingleItem ItemPrefab()
	{
		return Asset(ref itemPrefab, Item);
	}

	static scAlmanacSingleItem Item()
	{
		var item = Make<scAlmanacSingleItem>("AlmanacItem", null);
		item.Content_Line = Obj("AlmanacLine", item);
		Set(item, "lb_line_text", Label("AlmanacLineText", item.Content_Line));
		item.Content_Cat = Obj("AlmanacRow", item);
		var cats = new System.Collections.Generic.List<scAlmanacSingleCat>();
		for (int i = 0; i < 5; i++)
			cats.Add(Cat(i, item.Content_Cat));
		Set(item, "Cats", cats);
		Set(item, "lb_plusBuff", Label("AlmanacBuffText", item.Content_Cat, "", 0f, -60f));
		Set(item, "NonBuffBack", Sprite("AlmanacRowBack", item.Content_Cat, "almanac_row", 700, 130).gameObject);
		Set(item, "BuffBack", Sprite("AlmanacRowBuffBack", item.Content_Cat, "almanac_row_buff", 700, 130).gameObject);
		return item;
	}

	static scAlmanacSingleCat Cat(int i, GameObject row)
	{
		var slot = Make<scAlmanacSingleCat>("AlmanacSlot" + i, row, -280f + i * 140f, 10f);
		var button = Button("AlmanacCat" + i, slot, slot, "WhenClicked");
		slot.Content = button.gameObject;
		Set(slot, "sp", button.gameObject.AddComponent<scSpineRenderController>());
		Set(slot, "none", Sprite("AlmanacUnknown", button, "almanac_unknown", 100, 100).gameObject);
		Set(slot, "lbLevel", Label("AlmanacCatLevel", button, "", 0f, -40f));
		return slot;
	}
}
