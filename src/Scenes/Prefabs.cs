// The prefab assets that scPrefabs hands out, built once by code (Unity kept them as .prefab files).
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class Prefabs
{
	/// <summary>
	/// Each static field caches one built asset, so calling Fill again hands out the same objects;
	/// Asset receives the field by reference together with its builder.
	/// </summary>
	static scDialog dialog;
	static scSinglePuzzleItem puzzleNode;
	static scFieldItem fieldItem;
	static scScoreGainText scoreGainText;
	static scScoreGainTextForBoard scoreGainTextForBoard;
	static scBattleEffectResourceGain resourceGain;
	static scParticleGenerator resourceParticleGenerator;
	static scResourceParticleGoingToTheirPosition catcoinParticle, fishParticle;
	static scHaveLifetime catcoinFade, fishFade, confetti, homingLaserParticles, starParticles;
	static UISpriteAnimation blockCombined;
	static scFxFromEpicToonOutCam_Normal_FrontOfUI fxFrontOfUI;
	static scSkillHomingLaser homingLaser;
	static scMissionClearEffect missionClear;

	// Fills p's fields with the assets, building those that do not exist (EnginePlayer.ResetAll destroys them).
	public static void Fill(scPrefabs p)
	{
		// Builders with no parameters are passed as method groups; the ones that need a name or
		// type go in as lambdas.
		p.PrefabDialog = Asset(ref dialog, Dialog);
		p.PrefabPuzzleNode = Asset(ref puzzleNode, () => PuzzleNode("PuzzleNode", null));
		p.PrefabFieldItem = Asset(ref fieldItem, () => FieldItem("FieldItem", null));
		p.PrefabScoreGainText = Asset(ref scoreGainText, ScoreGainText);
		p.PrefabScoreGainTextForBoard = Asset(ref scoreGainTextForBoard, ScoreGainTextForBoard);
		p.PrefabBattleResourceGain = Asset(ref resourceGain, ResourceGainText);
		p.PrefabResourceParticleGenerator = Asset(ref resourceParticleGenerator, () => Make<scParticleGenerator>("ResourceParticleGenerator", null));
		// The list is looked up by position, so the coin particle must stay first and the fish
		// second; a new resource type needs its particle at its own index.
		p.PrefabParticleResource = new List<GameObject> {   // indexed by Defines.ResourceType
			Asset(ref catcoinParticle, () => ResourceParticle("CatCoinParticle", Defines.ResourceType.CatCoin)).gameObject,
			Asset(ref fishParticle, () => ResourceParticle("FishParticle", Defines.ResourceType.Fish)).gameObject };
		p.PrefabBattleFxEpicToon_Normal_FrontOfUI = Asset(ref fxFrontOfUI, () => Lifetime<scFxFromEpicToonOutCam_Normal_FrontOfUI>("FxFrontOfUI", 3f));
		// The Particles and EpicToons fields take GameObjects, hence .gameObject; the Effects
		// fields below take the components themselves.
		p.Particles.Catcoin_Fade = Asset(ref catcoinFade, () => Lifetime<scHaveLifetime>("CatCoinFade", 1f)).gameObject;
		p.Particles.Fish_Fade = Asset(ref fishFade, () => Lifetime<scHaveLifetime>("FishFade", 1f)).gameObject;
		p.EpicToons.ConfettiShowerRainbow = Asset(ref confetti, () => Lifetime<scHaveLifetime>("ConfettiShowerRainbow", 3f)).gameObject;
		p.Effects.HomingLaserParticles = Asset(ref homingLaserParticles, () => Lifetime<scHaveLifetime>("HomingLaserParticles", 1f));
		p.Effects.SkillHomingLaser = Asset(ref homingLaser, HomingLaser);
		p.Effects.BlockCombined_StarParticles = Asset(ref starParticles, () => Lifetime<scHaveLifetime>("BlockCombinedStarParticles", 1f));
		p.Effects.missionClearEffect = Asset(ref missionClear, MissionClearEffect);
		// UISpriteAnimation is not an scHaveLifetime, so Lifetime adds one to it; the merge
		// animation is gone after half a second.
		p.Effects.BlockCombined = Asset(ref blockCombined, () => Lifetime<UISpriteAnimation>("BlockCombined", 0.5f));
		// ---- the panels' prefabs, each built in its panel's file src/Scenes/<Panel>.cs
		p.PrefabStoreSingleItem = Store.ItemPrefab();
		// CatGachaEffect.Prefab and RankingPanel.ItemPrefab cache through Asset in their own
		// static fields, so these calls also build only once.
		p.PrefabUpgradeSingleItem = UpgradePanel.ItemPrefab();
		p.PrefabEffectGacha = CatGachaEffect.Prefab();
		p.PrefabAlmanacSingleItem = Almanac.ItemPrefab();
		p.PrefabRankingSingleItem = RankingPanel.ItemPrefab();
	}

	// ---- builders also used for scene objects

	// A 2048 cell: "Block" shows the number as sprite "block<n>" (inactive while empty).
	public static scSinglePuzzleItem PuzzleNode(string name, Object parent, float x = 0f, float y = 0f)
	{
		// The parent is null for the prefab that Fill makes and a board slot for the scene's cells
		// (MainScene.Board).
		var item = Make<scSinglePuzzleItem>(name, parent, x, y);
		// A 140 x 140 block inside the board's 160-unit slot spacing leaves a 20-unit gap between
		// neighbouring blocks.
		var block = Sprite("Block", item, "block0", 140, 140);
		block.gameObject.SetActive(false);
		Set(item, "sprEnabled", block);
		// Two separate tweens: one on the block sprite and one on the cell itself, so the script
		// can move each on its own.
		Set(item, "tweenWhenSucceeded", block.gameObject.AddComponent<TweenPosition>());
		Set(item, "tweenCreated", item.gameObject.AddComponent<TweenPosition>());
		return item;
	}

	// A cat on the field: tapping it (UIEventTrigger -> scDraggableObject) selects it; it wanders (scFieldItemFreeMove);
	// its name tag shows while it is selected.
	public static scFieldItem FieldItem(string name, Object parent, float x = 0f, float y = 0f)
	{
		// Every behaviour sits on the same GameObject; the trigger is added before
		// scDraggableObject so that it can be handed over as MyTrigger.
		var go = Obj(name, parent, x, y);
		var trigger = go.AddComponent<UIEventTrigger>();
		var item = go.AddComponent<scFieldItem>();
		var drag = go.AddComponent<scDraggableObject>();
		var selector = go.AddComponent<scFieldItemSelector>();
		var move = go.AddComponent<scFieldItemFreeMove>();
		Set(drag, "MyTrigger", trigger);

		var portrait = Obj("Portrait", go);
		var spine = portrait.AddComponent<scSpineRenderController>();
		Set(item, "PivotForPortrait", portrait.transform);
		Set(item, "sp_controller", spine);

		// The tag sits 120 above the cat's origin; its content starts inactive and only shows
		// while the cat is selected.
		var tag = Make<scFieldItemNameTag>("NameTag", go, 0f, 120f);
		var tagContent = Obj("NameTagContent", tag, 0f, 0f, false);
		tag.Content = tagContent;
		Set(tag, "sprBack", Sprite("NameTagBack", tagContent, "nametag_back", 100, 30));
		Set(tag, "lbName", Label("CatName", tagContent));
		Set(item, "NameTag", tag);

		// The selection mark starts hidden; scFieldItemSelector gets both the item and this mark,
		// and the item gets the selector back.
		var selected = Obj("Selected", go, 0f, 0f, false);
		Set(selector, "Item", item);
		Set(selector, "SelectObject", selected);
		Set(item, "MySelector", selector);

		move.MyItem = item;
		return item;
	}

	// scDialog: one text, a one-button and a two-button set ("Dialog1", "Dialog2"), and the VOC form.
	static scDialog Dialog()
	{
		var dlg = Make<scDialog>("Dialog", null);
		// A 720 x 1280 texture covers the whole screen behind the dialog.
		var background = Texture("DialogBackground", dlg, 720, 1280);
		var normal = Obj("NormalDialog", dlg);
		var normalText = Label("DialogText", normal, "", 0f, 60f);
		// The VOC form starts hidden while the normal text stays active; mainText at 513 holds the
		// normal text at index 0 and the VOC text at 1.
		var voc = Obj("VOCDialog", dlg, 0f, 0f, false);
		var vocText = Label("VOCText", voc, "", 0f, 200f);
		var input1 = Label("DialogInput1", voc, "", 0f, 100f);
		var input2 = Label("DialogInput2", voc, "", 0f, 0f);
		var lower = Label("VOCLower", voc, "", 0f, -100f);

		// Both button sets sit at y -120, and the two-button set starts inactive, so only one set
		// shows at first; its buttons stand at -140 and 140.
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

	/// <summary>
	/// The tap runs scDialogButton.Clicked; the button's caption label is named after it plus
	/// "Label".
	/// </summary>
	static scDialogButton DialogButton(string name, Object parent, float x)
	{
		var b = Make<scDialogButton>(name, parent, x, 0f);
		OnTap(b, "Clicked");
		b.BtnName = Label(name + "Label", b);
		return b;
	}

	static scScoreGainText ScoreGainText()
	{
		var t = Make<scScoreGainText>("ScoreGainText", null);
		var score = Label("ScoreGain", t);
		var plus = Label("ScoreGainPlus", t, "", 0f, 30f);
		Set(t, "lb_score", score);
		Set(t, "lb_plus", plus);
		Set(t, "scaler_plus", plus.gameObject.AddComponent<TweenPosition>());
		// hiders lists both labels so that the score text and the plus sign can be hidden
		// together.
		Set(t, "hiders", new[] { score.gameObject, plus.gameObject });
		return t;
	}

	// "+N" at the score, added up from the score lasers' hits; gone after a moment, so later hits start a new one.
	static scScoreGainTextForBoard ScoreGainTextForBoard()
	{
		var t = Lifetime<scScoreGainTextForBoard>("ScoreGainTextForBoard", 1.5f);
		var lb = Label("BoardScoreGain", t);
		Set(t, "lb_label", lb);
		Set(t, "tw_Position", lb.gameObject.AddComponent<TweenPosition>());
		return t;
	}

	// "+N Fish" over a merged block; gone after a moment.
	static scBattleEffectResourceGain ResourceGainText()
	{
		var t = Lifetime<scBattleEffectResourceGain>("ResourceGain", 1.5f);
		Set(t, "lb", Label("ResourceGainLabel", t));
		return t;
	}

	// A coin or fish that flies to its indicator and disappears there.
	static scResourceParticleGoingToTheirPosition ResourceParticle(string name, Defines.ResourceType rt)
	{
		var p = Make<scResourceParticleGoingToTheirPosition>(name, null);
		// rt chooses which resource the particle stands for.
		Set(p, "rt", rt);
		p.gameObject.AddComponent<scVelocity>();
		return p;
	}

	// A new T that is gone after seconds (scHaveLifetime).
	static T Lifetime<T>(string name, float seconds) where T : Component
	{
		var c = Make<T>(name, null);
		// When T already is an scHaveLifetime it is reused rather than given a second one. For
		// example, Lifetime<scHaveLifetime> sets the lifetime on c itself, while
		// Lifetime<UISpriteAnimation> adds a new scHaveLifetime.
		var l = c as scHaveLifetime ?? c.gameObject.AddComponent<scHaveLifetime>();
		l.lifetime = seconds;
		return c;
	}

	static scSkillHomingLaser HomingLaser()
	{
		var l = Make<scSkillHomingLaser>("SkillHomingLaser", null);
		// The velocity and BurningSoul components share the laser's GameObject.
		l.Velo = l.gameObject.AddComponent<scVelocity>();
		l.BurningSoul = l.gameObject.AddComponent<scBurningSoul>();
		Set(l, "head_of_laser", Sprite("LaserHead", l, "laser_head", 20, 20));
		// The trail lives on a child object, and the field receives its transform rather than the
		// TrailRenderer.
		Set(l, "_trail", Make<TrailRenderer>("LaserTrail", l).transform);
		return l;
	}

	static scMissionClearEffect MissionClearEffect()
	{
		var e = Lifetime<scMissionClearEffect>("MissionClearEffect", 2f);
		Set(e, "lb", Label("MissionClearLabel", e));
		Set(e, "spr", Sprite("MissionClearBack", e, "mission_back", 400, 60));
		return e;
	}
}
