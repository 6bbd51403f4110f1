// The prefab assets that scPrefabs hands out, built once by code (Unity kept them as .prefab files).
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class Prefabs
{
	static readonly List<GameObject> built = new List<GameObject>();

	static scDialog dialog;
	static scSinglePuzzleItem puzzleNode;
	static scFieldItem fieldItem;
	static scScoreGainText scoreGainText;
	static scScoreGainTextForBoard scoreGainTextForBoard;
	static scBattleEffectResourceGain resourceGain;
	static scParticleGenerator resourceParticleGenerator;
	static readonly List<GameObject> resourceParticles = new List<GameObject>();
	static GameObject catcoinFade, fishFade, confetti;
	static scHaveLifetime homingLaserParticles, starParticles;
	static scSkillHomingLaser homingLaser;
	static scMissionClearEffect missionClear;
	static UISpriteAnimation blockCombined;
	static scFxFromEpicToonOutCam_Normal_FrontOfUI fxFrontOfUI;

	// Builds the assets if they do not exist (EnginePlayer.ResetAll destroys them) and fills p's fields.
	public static void Fill(scPrefabs p)
	{
		Build();
		p.PrefabDialog = dialog;
		p.PrefabPuzzleNode = puzzleNode;
		p.PrefabFieldItem = fieldItem;
		p.PrefabScoreGainText = scoreGainText;
		p.PrefabScoreGainTextForBoard = scoreGainTextForBoard;
		p.PrefabBattleResourceGain = resourceGain;
		p.PrefabResourceParticleGenerator = resourceParticleGenerator;
		p.PrefabParticleResource = new List<GameObject>(resourceParticles);
		p.PrefabBattleFxEpicToon_Normal_FrontOfUI = fxFrontOfUI;
		p.Particles.Catcoin_Fade = catcoinFade;
		p.Particles.Fish_Fade = fishFade;
		p.EpicToons.ConfettiShowerRainbow = confetti;
		p.Effects.HomingLaserParticles = homingLaserParticles;
		p.Effects.SkillHomingLaser = homingLaser;
		p.Effects.BlockCombined_StarParticles = starParticles;
		p.Effects.missionClearEffect = missionClear;
		p.Effects.BlockCombined = blockCombined;
		// ---- later issues: one line each for the prefabs of their panels, e.g. p.PrefabStoreSingleItem = ...;
		p.PrefabStoreSingleItem = Store.ItemPrefab();
		p.PrefabUpgradeSingleItem = UpgradePanel.ItemPrefab();
		p.PrefabEffectGacha = CatGachaEffect.Prefab();
		p.PrefabAlmanacSingleItem = Almanac.ItemPrefab();
		p.PrefabRankingSingleItem = RankingPanel.ItemPrefab();
	}

	static bool Intact()
	{
		if (built.Count == 0)
			return false;
		foreach (GameObject g in built)
			if (g == null)
				return false;
		return true;
	}

	static void Build()
	{
		if (Intact())
			return;
		built.Clear();
		resourceParticles.Clear();
		bool was = EnginePlayer.CreatingAssets;
		EnginePlayer.CreatingAssets = true;
		try {
			dialog = Keep(Dialog());
			puzzleNode = Keep(PuzzleNode("PuzzleNode", null));
			fieldItem = Keep(FieldItem("FieldItem", null));
			scoreGainText = Keep(ScoreGainText());
			scoreGainTextForBoard = Keep(ScoreGainTextForBoard());
			resourceGain = Keep(ResourceGainText());
			resourceParticleGenerator = Keep(Make<scParticleGenerator>("ResourceParticleGenerator", null));
			// indexed by Defines.ResourceType
			resourceParticles.Add(Keep(ResourceParticle("CatCoinParticle", Defines.ResourceType.CatCoin)).gameObject);
			resourceParticles.Add(Keep(ResourceParticle("FishParticle", Defines.ResourceType.Fish)).gameObject);
			catcoinFade = Keep(Lifetime("CatCoinFade", 1f)).gameObject;
			fishFade = Keep(Lifetime("FishFade", 1f)).gameObject;
			confetti = Keep(Lifetime("ConfettiShowerRainbow", 3f)).gameObject;
			homingLaserParticles = Keep(Lifetime("HomingLaserParticles", 1f));
			starParticles = Keep(Lifetime("BlockCombinedStarParticles", 1f));
			homingLaser = Keep(HomingLaser());
			missionClear = Keep(MissionClearEffect());
			blockCombined = Keep(Make<UISpriteAnimation>("BlockCombined", null));
			blockCombined.gameObject.AddComponent<scHaveLifetime>().lifetime = 0.5f;
			fxFrontOfUI = Keep(Make<scFxFromEpicToonOutCam_Normal_FrontOfUI>("FxFrontOfUI", null));
		}
		finally {
			EnginePlayer.CreatingAssets = was;
		}
	}

	static T Keep<T>(T c) where T : Component
	{
		built.Add(c.gameObject);
		return c;
	}

	// ---- builders also used for scene objects

	// A 2048 cell: "Block" shows the number as sprite "block<n>" (inactive while empty), "Empty" the blank cell.
	public static scSinglePuzzleItem PuzzleNode(string name, Object parent, float x = 0f, float y = 0f)
	{
		var item = Make<scSinglePuzzleItem>(name, parent, x, y);
		var empty = Sprite("Empty", item, "block_empty", 140, 140);
		var block = Sprite("Block", item, "block0", 140, 140);
		block.depth = 10;
		block.gameObject.SetActive(false);
		Set(item, "sprEnabled", block);
		Set(item, "sprDisabled", empty);
		Set(item, "tweenWhenSucceeded", block.gameObject.AddComponent<TweenPosition>());
		Set(item, "tweenCreated", item.gameObject.AddComponent<TweenPosition>());
		return item;
	}

	// A cat on the field: tapping it (UIEventTrigger -> scDraggableObject) selects it; it wanders (scFieldItemFreeMove);
	// its name tag shows while it is selected.
	public static scFieldItem FieldItem(string name, Object parent, float x = 0f, float y = 0f)
	{
		var go = Obj(name, parent, x, y);
		var trigger = go.AddComponent<UIEventTrigger>();
		var item = go.AddComponent<scFieldItem>();
		var drag = go.AddComponent<scDraggableObject>();
		var selector = go.AddComponent<scFieldItemSelector>();
		var move = go.AddComponent<scFieldItemFreeMove>();
		Set(drag, "MyTrigger", trigger);

		var portrait = Obj("Portrait", go);
		var spine = portrait.AddComponent<scSpineRenderController>();
		item.Content = portrait;
		Set(item, "PivotForPortrait", portrait.transform);
		Set(item, "sp_controller", spine);

		var tag = Make<scFieldItemNameTag>("NameTag", go, 0f, 120f);
		var tagContent = Obj("NameTagContent", tag, 0f, 0f, false);
		tag.Content = tagContent;
		Set(tag, "sprBack", Sprite("NameTagBack", tagContent, "nametag_back", 100, 30));
		Set(tag, "lbName", Label("CatName", tagContent));
		Set(item, "NameTag", tag);

		var selected = Obj("Selected", go, 0f, 0f, false);
		Set(selector, "Item", item);
		Set(selector, "SelectObject", selected);
		Set(item, "MySelector", selector);

		move.MyItem = item;
		move.MyDraggable = drag;
		Set(move, "tweenportrait", portrait.AddComponent<TweenPosition>());
		return item;
	}

	// scDialog: one text, a one-button and a two-button set ("Dialog1", "Dialog2"), and the VOC form.
	static scDialog Dialog()
	{
		var dlg = Make<scDialog>("Dialog", null);
		var background = Texture("DialogBackground", dlg, 720, 1280);
		var normal = Obj("NormalDialog", dlg);
		var normalText = Label("DialogText", normal, "", 0f, 60f);
		var voc = Obj("VOCDialog", dlg, 0f, 0f, false);
		var vocText = Label("VOCText", voc, "", 0f, 200f);
		var input1 = Label("DialogInput1", voc, "", 0f, 100f);
		var input2 = Label("DialogInput2", voc, "", 0f, 0f);
		var lower = Label("VOCLower", voc, "", 0f, -100f);

		var set1 = Make<scDialogButtonSet>("OneButton", dlg, 0f, -120f);
		set1.buttons = new List<scDialogButton> { DialogButton("Dialog1", set1, 0f) };
		var set2 = Make<scDialogButtonSet>("TwoButtons", dlg, 0f, -120f);
		set2.buttons = new List<scDialogButton> { DialogButton("Dialog1", set2, -140f), DialogButton("Dialog2", set2, 140f) };
		set2.gameObject.SetActive(false);

		Set(dlg, "mainText", new[] { normalText, vocText });
		Set(dlg, "btnset1", set1);
		Set(dlg, "btnset2", set2);
		Set(dlg, "background", background);
		Set(dlg, "NormalDlg", normal);
		Set(dlg, "VOCDlg", voc);
		Set(dlg, "lb_inputs", new[] { input1, input2 });
		Set(dlg, "lb_lower", lower);
		return dlg;
	}

	static scDialogButton DialogButton(string name, Object parent, float x)
	{
		var go = Obj(name, parent, x, 0f);
		var b = go.AddComponent<scDialogButton>();
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(b, "Clicked"));
		b.BtnName = Label(name + "Label", go);
		return b;
	}

	static scScoreGainText ScoreGainText()
	{
		var t = Make<scScoreGainText>("ScoreGainText", null);
		var score = Label("ScoreGain", t);
		var plus = Label("ScoreGainPlus", t, "", 0f, 30f);
		Set(t, "lb_score", score);
		Set(t, "lb_plus", plus);
		Set(t, "scaler_score", score.gameObject.AddComponent<TweenPosition>());
		Set(t, "scaler_plus", plus.gameObject.AddComponent<TweenPosition>());
		Set(t, "hiders", new[] { score.gameObject, plus.gameObject });
		return t;
	}

	static scScoreGainTextForBoard ScoreGainTextForBoard()
	{
		var t = Make<scScoreGainTextForBoard>("ScoreGainTextForBoard", null);
		var lb = Label("BoardScoreGain", t);
		Set(t, "lb_label", lb);
		Set(t, "tw_Position", lb.gameObject.AddComponent<TweenPosition>());
		return t;
	}

	// "+N Fish" over a merged block; gone after a moment.
	static scBattleEffectResourceGain ResourceGainText()
	{
		var t = Make<scBattleEffectResourceGain>("ResourceGain", null);
		Set(t, "lb", Label("ResourceGainLabel", t));
		t.gameObject.AddComponent<scHaveLifetime>().lifetime = 1.5f;
		return t;
	}

	// A coin or fish that flies to its indicator and disappears there.
	static scResourceParticleGoingToTheirPosition ResourceParticle(string name, Defines.ResourceType rt)
	{
		var p = Make<scResourceParticleGoingToTheirPosition>(name, null);
		Set(p, "rt", rt);
		p.gameObject.AddComponent<scVelocity>();
		return p;
	}

	static scHaveLifetime Lifetime(string name, float seconds)
	{
		var l = Make<scHaveLifetime>(name, null);
		l.lifetime = seconds;
		return l;
	}

	static scSkillHomingLaser HomingLaser()
	{
		var l = Make<scSkillHomingLaser>("SkillHomingLaser", null);
		l.Velo = l.gameObject.AddComponent<scVelocity>();
		l.gameObject.AddComponent<TrailRenderer>();
		Set(l, "head_of_laser", Sprite("LaserHead", l, "laser_head", 20, 20));
		return l;
	}

	static scMissionClearEffect MissionClearEffect()
	{
		var e = Make<scMissionClearEffect>("MissionClearEffect", null);
		Set(e, "lb", Label("MissionClearLabel", e));
		Set(e, "spr", Sprite("MissionClearBack", e, "mission_back", 400, 60));
		e.gameObject.AddComponent<scHaveLifetime>().lifetime = 2f;
		return e;
	}
}
