// "MainScene": the field with the cats and the targeted cat, the indicators, the daily mission and the 2048 board.
// Local units under the UI root: the screen is 720 x 1280, (0, 0) its centre.
using System.Collections.Generic;
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class MainScene
{
	public static void Build()
	{
		Transform ui = Scenes.UIRoot();

		// pointer first, so that its Update runs before the ones that read it
		Make<scTouchInputter>("TouchInput", ui);
		Make<scGameManager>("GameManager", ui);
		Prefabs.Fill(Make<scPrefabs>("Prefabs", ui));
		Make<scBackButtonStack>("BackButtonStack", ui);
		Make<scMessageNoty>("MessageNoty", ui);
		Make<scBannerDisplayer>("BannerDisplayer", ui);   // a restored game that is over shows an ad banner at once
		Make<scCatCollectionBuff>("CollectionBuff", ui);
		Make<scCommonButtonEvents>("CommonButtons", ui);   // what the buttons that open panels run

		Field(ui);
		Indicators(ui);
		Mission(ui);
		Board(ui);

		Make<scEffectPanelFront>("EffectPanelFront", ui);
		Make<scSkillHomingLaserMaster>("HomingLaserMaster", ui);   // aims the score lasers at the score indicator
		Make<scCameraForFrontEffect>("CameraForFrontEffect", ui);   // the lasers' trails take its depth

		// ---- Panels, each built in its own file src/Scenes/<Panel>.cs ----
		ResourceGainPopup.Build(ui);
		PuzzleButtons.Build(ui);
		CatDetail.Build(ui);
		Almanac.Build(ui);
		UpgradePanel.Build(ui);
		InventoryPanel.Build(ui);
		CoinFactoryPanel.Build(ui);
		Store.Build(ui);
		Banners.Build(ui);
		RankingPanel.Build(ui);
		NicknamePanel.Build(ui);
		SettingsPanel.Build(ui);
		LanguagePanel.Build(ui);
		CouponPanel.Build(ui);

		Make<scEffectPanelFrontOfUI>("EffectPanelFrontOfUI", ui);
	}

	// The scrolling home field: the targeted cat at its right end, the cat houses to its left (a bigger cat house opens
	// more of them, further left), the cats, and the scroll limits.
	// Tapping "Field" deselects the cat; pressing it scrolls.
	static void Field(Transform ui)
	{
		var field = Make<scField>("Field", ui, 0f, 380f);
		var scroll = field.gameObject.AddComponent<scFieldScrollManager>();
		var scroller = field.gameObject.AddComponent<scFieldScroller>();
		var selectors = field.gameObject.AddComponent<scFieldItemSelectorManager>();
		var trigger = field.gameObject.AddComponent<UIEventTrigger>();
		On(trigger.onPress, selectors, "WhenFieldPressed");
		On(trigger.onPress, scroll, "WhenPressElement");
		On(trigger.onRelease, selectors, "WhenFieldReleased");
		On(trigger.onRelease, scroll, "WhenReleaseElement");
		On(trigger.onClick, selectors, "WhenFieldClicked");

		// what scrolls: backgrounds, cats and the targeted cat, all in the pivot's space
		var pivot = Obj("FieldPivot", field);
		Set(scroll, "movePivot", pivot.transform);
		Set(scroller, "Pivot", pivot.transform);

		var background = Make<scBackground>("Background", pivot);
		background.Pivot = background.transform;
		var homes = new List<UIWidget>();
		for (int i = 0; i < 4; i++)
			homes.Add(Sprite("Home" + i, background, "home_bg" + i, 720, 360, i * -720f, 0f));
		Set(scroll, "originalScrollElements", homes);
		Set(scroll, "scrollElements", new List<UIWidget>());

		var cats = Obj("Cats", pivot);
		field.CatParent = cats.transform;
		var catArea = Make<scCatFieldPositioner>("CatArea", pivot);
		Set(catArea, "leftup", Obj("CatLeftUp", catArea).transform);
		Set(catArea, "rightbottom", Obj("CatRightBottom", catArea).transform);

		TargetCat(field, pivot, scroll);

		Set(scroll, "RelativeLimitLeft", Obj("RelativeLimitLeft", pivot).transform);
		Set(scroll, "RelativeLimitRight", Obj("RelativeLimitRight", pivot).transform);
		Set(scroll, "RelativeEndLeft", Obj("RelativeEndLeft", pivot).transform);
		Set(scroll, "RelativeEndRight", Obj("RelativeEndRight", pivot).transform);
		scroll.CatMoveLimitLeft = Obj("CatMoveLimitLeft", pivot).transform;
		scroll.CatMoveLimitRight = Obj("CatMoveLimitRight", pivot).transform;
		Set(scroll, "inner_temp_positioner", Obj("InnerTempPositioner", pivot).transform);
		scroll.AlwaysCenter = Obj("AlwaysCenter", pivot).transform;
		scroll.ScrollX = true;

		// fixed in the view: the screen's edges and the drag positions
		scroll.AbsoluteLimitLeft = Obj("AbsoluteLimitLeft", field, -360f, 0f).transform;
		scroll.AbsoluteLimitRight = Obj("AbsoluteLimitRight", field, 360f, 0f).transform;
		Set(scroll, "tempPositionerBegin", Obj("TempPositionerBegin", field).transform);
		Set(scroll, "tempPositionerCurrent", Obj("TempPositionerCurrent", field).transform);

		var catBounds = Make<scFieldPositioner>("CatPositioner", field);
		Set(catBounds, "LeftUp", Obj("CatPositionerLeftUp", catBounds, -360f, 60f).transform);
		Set(catBounds, "RightBottom", Obj("CatPositionerRightBottom", catBounds, 360f, -140f).transform);
		field.Positioner_Cat = catBounds;
		Set(field, "DeletedItems", Obj("DeletedItems", field, 0f, 0f, false).transform);

		// show / hide the UI over the field (screenshot mode)
		var hide = Make<scFieldUIHideSwitch>("FieldUI", ui, 300f, 220f);
		Set(hide, "BtnShow", Button("ShowUI", hide, hide, "WhenShowClicked", 0f, 100f).gameObject);
		Set(hide, "BtnHide", Button("HideUI", hide, hide, "WhenHideClicked").gameObject);
		Make<scButtonHideManager>("ButtonHideManager", ui);   // the buttons' scButtonHider report presses to it
	}

	// The cat to feed: its picture, satiety and time left; "Adopt" shows once it is full.
	static void TargetCat(scField field, GameObject pivot, scFieldScrollManager scroll)
	{
		var target = Make<scFieldTargetCat>("TargetCat", pivot, 720f, 0f);
		target.Content = target.gameObject;
		// beside the houses in the pivot's space (scFieldScrollManager.Reset reads its local x with theirs)
		Set(scroll, "TargetCat_background", Sprite("TargetCatBackground", pivot, "target_bg", 720, 360, 720f, 0f));
		var contentPivot = Obj("TargetCatPivot", target);
		Set(target, "ContentPivot", contentPivot.transform);
		Set(target, "catSpine", Prefabs.FieldItem("TargetCatPicture", contentPivot));
		Set(target, "lbLeftTime", Label("TargetCatTimeLabel", target, "", 0f, 150f));
		Set(target, "lbPercentage", Label("TargetCatSatietyLabel", target, "", 0f, 120f));
		Set(target, "Gauge", Make<scGauge>("TargetCatGauge", target, 0f, 100f));
		var adopt = Button("Adopt", target, target, "AdoptionClicked", 0f, -140f);
		adopt.gameObject.SetActive(false);
		Set(target, "Adoptable", new[] { adopt.gameObject });
		Set(target, "NotyStandard", Obj("TargetCatNotyStandard", target).transform);

		// the note at the right edge while the targeted cat is scrolled out of view
		var noty = Obj("TargetCatNoty", field, 320f, 0f, false);
		Set(target, "NotyObject", noty);
		Set(target, "lbPercentage_forNoty", Label("TargetCatNotyLabel", noty));
		Make<scFieldTargetCatYPositioner>("TargetCatY", field, 0f, -40f);
	}

	// Cat coins, fish, the score and the highscore at the top.
	static void Indicators(Transform ui)
	{
		var coin = ScoreBoard("CatCoin", ui, scSingleScoreBoard.WhatPointing.CatCoin, -250f).gameObject.AddComponent<scCatCoinIndicator>();
		coin.Icon = Sprite("CatCoinIcon", coin, "icon_catcoin", 40, 40, -60f, 0f).gameObject;
		var fish = ScoreBoard("Fish", ui, scSingleScoreBoard.WhatPointing.Fish, -60f).gameObject.AddComponent<scFishIndicator>();
		fish.Icon = Sprite("FishIcon", fish, "icon_fish", 40, 40, -60f, 0f).gameObject;
		ScoreBoard("Score", ui, scSingleScoreBoard.WhatPointing.CurrentScore, 130f).gameObject.AddComponent<scScoreIndicatorLaserTarget>();

		var high = Make<scSingleHighscoreBoard>("Highscore", ui, 280f, 600f);
		high.Content = high.gameObject;
		Set(high, "lbScore", Label("HighscoreLabel", high, "0"));
	}

	// A scSingleScoreBoard following what, with its label "<name>Label".
	static scSingleScoreBoard ScoreBoard(string name, Transform ui, scSingleScoreBoard.WhatPointing what, float x)
	{
		var board = Make<scSingleScoreBoard>(name, ui, x, 600f);
		board.Follows = what;
		Set(board, "lb_text", Label(name + "Label", board));
		return board;
	}

	static void Mission(Transform ui)
	{
		var mission = Make<scMission>("Mission", ui, 0f, 140f);
		Set(mission, "spr_back", Sprite("MissionBack", mission, "mission_back", 600, 60));
		Set(mission, "lb_missionText", Label("MissionLabel", mission));
	}

	// The 2048 board: Cell0..Cell15 in index order (row by row from the top left), the layer for moving blocks,
	// the game-over screen and the drag area that turns a swipe into a move.
	static void Board(Transform ui)
	{
		var puzzle = Make<scPuzzleMain>("Puzzle", ui, 0f, -300f);
		var slots = Obj("Slots", puzzle);
		for (int i = 0; i < 16; i++) {
			var slot = Obj("Slot" + i, slots, -240f + (i % 4) * 160f, 240f - (i / 4) * 160f);
			puzzle.ListParents.Add(slot.transform);
			var cell = Prefabs.PuzzleNode("Cell" + i, slot);
			cell.BurningSoulMaster = cell.gameObject.AddComponent<scCanHaveBurningSoul>();   // the score lasers circle it
			cell.BurningSoulMaster.lsChaser = new List<scBurningSoul>();
			puzzle.ListPuzzleItems.Add(cell);
		}
		puzzle.temporalyParent = Obj("Moving", puzzle).transform;
		var over = Obj("GameOver", puzzle, 0f, 0f, false);
		Label("GameOverLabel", over, "Game Over");
		Set(puzzle, "GameOverScreen", over);

		var drag = Make<scPuzzleMainDrag>("DragArea", ui, 0f, -300f);
		var trigger = drag.gameObject.AddComponent<UIEventTrigger>();
		On(trigger.onPress, drag, "WhenDragBegin");
		On(trigger.onRelease, drag, "WhenDragEnd");
	}
}
