// Small helpers for the code that builds what Unity's scene and prefab files held (src/Scenes).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneKit
{
	// The NGUI root's scale: 1280 local units are the screen's height, which is 2 world units
	// (the convention scTouchInputter uses for the pointer).
	public const float UIScale = 2f / 1280f;

	// The transform of a GameObject or a component (parents may be given as either); null for null.
	public static Transform Tr(Object o)
	{
		var go = o as GameObject;
		if (go != null)
			return go.transform;
		var c = o as Component;
		return c != null ? c.transform : null;
	}

	// A new object called name under parent (a GameObject or a component; null: at the root), at local (x, y).
	public static GameObject Obj(string name, Object parent, float x = 0f, float y = 0f, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = Tr(parent);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.transform.localScale = Vector3.one;
		if (!active)
			go.SetActive(false);
		return go;
	}

	// A new object called name under parent with the component T.
	public static T Make<T>(string name, Object parent, float x = 0f, float y = 0f) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	// Sets a field as the scene file would: by name, private ones of base classes too.
	public static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) {
				f.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	public static UILabel Label(string name, Object parent, string text = "", float x = 0f, float y = 0f)
	{
		var lb = Make<UILabel>(name, parent, x, y);
		lb.text = text;
		return lb;
	}

	public static UISprite Sprite(string name, Object parent, string spriteName, int width = 100, int height = 100, float x = 0f, float y = 0f)
	{
		var spr = Make<UISprite>(name, parent, x, y);
		spr.spriteName = spriteName;
		spr.width = width;
		spr.height = height;
		return spr;
	}

	public static UITexture Texture(string name, Object parent, int width = 100, int height = 100)
	{
		var tx = Make<UITexture>(name, parent);
		tx.width = width;
		tx.height = height;
		return tx;
	}

	// A button whose tap runs target's public method (NGUI: UIButton.onClick = EventDelegate(target, method)).
	public static UIButton Button(string name, Object parent, MonoBehaviour target, string method, float x = 0f, float y = 0f)
	{
		var go = Obj(name, parent, x, y);
		var btn = go.AddComponent<UIButton>();
		if (target != null)
			btn.onClick.Add(new EventDelegate(target, method));
		return btn;
	}

	// A button's caption, in the current language (scLocaleObjectForUILabel with the Scripts key).
	public static void Caption(UIButton button, string key)
	{
		var label = Label(button.name + "Label", button, key);
		label.gameObject.AddComponent<scLocaleObjectForUILabel>().CurrentKey = key;
	}

	// A text form (scCouponMain, scUserNameChanger, scCatNameChanger): its hidden content "<prefix>Content" with the
	// edited label "<prefix>Input" (lb_input), "<prefix>OK" (WhenSubmit) and "<prefix>Cancel" (Close).
	public static void InputForm(MonoBehaviour form, string prefix)
	{
		var content = Obj(prefix + "Content", form, 0f, 0f, false);
		Set(form, "Content", content);
		Set(form, "lb_input", Label(prefix + "Input", content, "", 0f, 60f));
		Caption(Button(prefix + "OK", content, form, "WhenSubmit", -140f, -120f), "OK");
		Caption(Button(prefix + "Cancel", content, form, "Close", 140f, -120f), "Cancel");
	}

	// A field button that slides out to its side in screenshot mode.
	public static void Hider(UIButton button)
	{
		var hider = button.gameObject.AddComponent<scButtonHider>();
		hider.ShowLocalPos = button.transform.localPosition;
		hider.HideLocalPos = hider.ShowLocalPos + new Vector3(button.transform.localPosition.x < 0f ? -200f : 200f, 0f, 0f);
	}

	// A panel's list: a UIScrollView holding a vertical UIGrid (rows cellHeight apart from y = 400), and the hidden
	// holder of removed rows; they go into owner's fields scrollView, grid and DeletedChildrens.
	public static void ScrollList(MonoBehaviour owner, GameObject content, string prefix, float cellHeight)
	{
		var scroll = Make<UIScrollView>(prefix + "Scroll", content);
		var grid = Make<UIGrid>(prefix + "Grid", scroll, 0f, 400f);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = cellHeight;
		Set(owner, "scrollView", scroll);
		Set(owner, "grid", grid);
		Set(owner, "DeletedChildrens", Obj(prefix + "Deleted", owner, 0f, 0f, false).transform);
	}

	// A prefab asset (no messages, no frames, survives scene loads), built by build once and again after
	// EnginePlayer.ResetAll destroyed it.
	public static T Asset<T>(ref T asset, Func<T> build) where T : Component
	{
		if (asset == null) {
			bool was = EnginePlayer.CreatingAssets;
			EnginePlayer.CreatingAssets = true;
			try {
				asset = build();
			}
			finally {
				EnginePlayer.CreatingAssets = was;
			}
		}
		return asset;
	}

	// Makes target's object a button whose tap runs target's public method.
	public static void OnTap(MonoBehaviour target, string method)
	{
		target.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
	}

	// Adds target.method to an NGUI event list.
	public static void On(List<EventDelegate> list, MonoBehaviour target, string method)
	{
		list.Add(new EventDelegate(target, method));
	}

	// The live scene object called name (active or not), or null.
	public static GameObject Find(string name)
	{
		foreach (GameObject go in EnginePlayer.SceneObjects())
			if (go.name == name)
				return go;
		return null;
	}

	// The child called name anywhere below root (root included), or null.
	public static Transform FindBelow(Component root, string name)
	{
		if (root.name == name)
			return root.transform;
		foreach (Transform c in root.transform) {
			Transform f = FindBelow(c, name);
			if (f != null)
				return f;
		}
		return null;
	}
}
