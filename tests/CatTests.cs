// The cat side: the targeted cat and its adoption, the field, the almanac with its collection buff, the cat detail and names.
using System;
using System.Collections.Generic;
using HDModel;
using UnityEngine;
using WELRIRIO;
using Xunit;

public class CatTests : GameTest
{
	static SaveData Save { get { return StatusHolder<SaveData>.Instance; } }

	// A cat owned and put on the field, as the store's gacha button does.
	static scFieldItem Own(int refid)
	{
		SingleTone<GameSystem>.Instance.GainCat_AndSaveAfter(refid);
		return scField.Instance.GetOrCreateCat_OnlyFromSaveData(refid);
	}

	[Fact]
	public void AdoptionWhenFullThenWithoutRoom()
	{
		using (var server = new ServerFixture()) {
			StartGame();
			var target = scFieldTargetCat.Instance;
			int first = Save.TargetedCatRefID;
			Assert.Equal(1000, Save.CurrentCatMaxSatiety());
			Assert.StartsWith("Time left 23:59:5", Text("TargetCatTimeLabel"));

			// merges feed it; past half full a gain counts less
			target.AddSatisfy(600);
			target.AddSatisfy(330);
			Assert.Equal(900, Save.TargetedCatSatiety);
			Assert.Equal("90.00%", Text("TargetCatSatietyLabel"));
			Assert.Null(Active("Adopt"));
			target.AddSatisfy(5000);
			Assert.Equal("100.00%", Text("TargetCatSatietyLabel"));

			EnginePlayer.Tap(Active("Adopt"));
			Frames(3);
			Assert.Equal(1, Save.TotalCats.Find(c => c.RefID == first).level);
			Assert.Contains(scField.Instance.TotalCats_ClonedList, i => i.RefID == first);
			Assert.Contains("You got", scMessageNoty.Instance.Message);       // the gacha effect's message
			Assert.Equal(RefTable.GetCat(first).CatNameForThisLanguage, Text("CatNameInput"));
			Assert.NotEqual(first, Save.TargetedCatRefID);                     // the next, unowned, hungrier
			Assert.Equal(2000, Save.CurrentCatMaxSatiety());
			Assert.Equal("0.00%", Text("TargetCatSatietyLabel"));
			RunUntil(() => server.Output.Contains("POST /game/ranking"));    // the collection ranking
			Assert.Equal(1, Save.MyLastSentScore[(int)Defines.RankingType.CatCollectionRanking]);
			Active("CatNameInput").GetComponent<UILabel>().text = "Tom";
			EnginePlayer.Tap(Active("CatNameOK"));
			Frames(2);
			Assert.Equal("Tom", SceneKit.FindBelow(scField.Instance.TotalCats_ClonedList.Find(i => i.RefID == first), "CatName").GetComponent<UILabel>().text);

			// an owned cat adopted again levels up and keeps its name
			Save.TargetedCatRefID = first;
			target.InitWithSaveData();
			target.AddSatisfy(5000, true);
			EnginePlayer.Tap(Active("Adopt"));
			Frames(3);
			Assert.Equal(2, Save.TotalCats.Find(c => c.RefID == first).level);
			Assert.Null(Active("CatNameInput"));

			// a full cat house: no adoption
			for (int r = 1; Save.TotalCats.Count < Save.CurrentInventorySize; r++)
				if (r != Save.TargetedCatRefID) Own(r);
			target.AddSatisfy(5000, true);
			EnginePlayer.Tap(Active("Adopt"));
			Frames(3);
			Assert.Equal(Save.CurrentInventorySize, Save.TotalCats.Count);
			Assert.Equal("Your cat house is full. Make it bigger first.", scMessageNoty.Instance.Message);
			Assert.NotNull(Active("Adopt"));

			// its day is over: another cat, hungry again
			Save.TargetedCatUpdatedTime -= TimeSpan.FromSeconds(RefTable.StubValues.TargetedCatRefreshTime);
			Frames(40);
			Assert.Null(Save.TotalCats.Find(c => c.RefID == Save.TargetedCatRefID));
			Assert.Equal(0, Save.TargetedCatSatiety);
			Assert.StartsWith("Time left 23:59:5", Text("TargetCatTimeLabel"));
		}
	}

	// Opens the almanac by its button: the grid's rows of cats in order, the grades' line texts into lines.
	static List<scAlmanacSingleItem> OpenAlmanac(List<string> lines)
	{
		EnginePlayer.Tap(Active("Almanac"));
		lines.Clear();
		var rows = new List<scAlmanacSingleItem>();
		foreach (Transform t in Active("AlmanacGrid").GetComponent<UIGrid>().GetChildList()) {
			var item = t.GetComponent<scAlmanacSingleItem>();
			if (item.Content_Line.activeSelf) lines.Add(item.Content_Line.GetComponentInChildren<UILabel>().text);
			if (item.Content_Cat.activeSelf) rows.Add(item);
		}
		return rows;
	}

	[Fact]
	public void AlmanacLinesAndTheFullLineBuff()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		for (int r = 1; r <= 4; r++) Own(r);
		Own(1);
		var lines = new List<string>();
		var rows = OpenAlmanac(lines);
		Assert.Equal(new[] { "Common Cats", "Rare Cats", "Legendary Cats" }, lines);
		Assert.Equal(5, rows.Count);   // 10, 10 and 5 cats
		var cats = rows[0].GetComponentsInChildren<scAlmanacSingleCat>();
		Assert.Equal("Lv.2", cats[0].GetComponentInChildren<UILabel>().text);
		Assert.True(cats[3].IsCollected);
		Assert.False(cats[4].IsCollected);
		Assert.Equal("", cats[4].GetComponentInChildren<UILabel>().text);
		Assert.True(SceneKit.FindBelow(cats[4], "AlmanacUnknown").gameObject.activeSelf);
		Assert.Equal(Color.gray, SceneKit.FindBelow(rows[0], "AlmanacBuffText").GetComponent<UILabel>().color);
		Assert.Equal(0m, scCatCollectionBuff.Instance.TotalBuffPercentage);

		EnginePlayer.Tap(Active("AlmanacClose"));
		Own(5);
		rows = OpenAlmanac(lines);
		Assert.Equal(Color.green, SceneKit.FindBelow(rows[0], "AlmanacBuffText").GetComponent<UILabel>().color);
		Assert.Equal(Color.gray, SceneKit.FindBelow(rows[1], "AlmanacBuffText").GetComponent<UILabel>().color);
		Assert.Equal(5m, scCatCollectionBuff.Instance.TotalBuffPercentage);

		// the buff as the board adds it to a move's score: two 1024s make 2048 points, +5%
		var game = new Simulator.Game(new int[0]);
		game.LastScene.GetNode(0).number = 1024;
		game.LastScene.GetNode(1).number = 1024;
		var moved = game.TryMoveAndGetNextRegen_Register(Defines.PuzzleMoveDirection.Left, null, scCatCollectionBuff.Instance.TotalBuffPercentage, null);
		Assert.Equal(2048 + 102, moved.CreatedScene.Gained_Score);
	}

	[Fact]
	public void SelectingACatThenRenameAndReset()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		var cat = Own(1);
		Frames(2);
		EnginePlayer.Tap(Active("Field"));
		Assert.Equal(-1, Save.SelectedCatInstanceID);
		Assert.Null(Active("NameTagContent"));

		EnginePlayer.Tap(cat.gameObject);
		Frames(2);
		Assert.Equal(cat.InstanceID, Save.SelectedCatInstanceID);
		Assert.Equal("Cheese", Text("CatName"));
		Assert.Equal("Cheese", Text("CatDetailName"));
		Assert.Equal("Lv.1", Text("CatDetailLevel"));
		Assert.Equal("Merge by swiping left: 25% chance of +3.00% score", Text("CatDetailAbility"));
		Assert.Null(Active("CatNameReset"));
		EnginePlayer.Tap(Active("CatDetailPicture"));
		Assert.StartsWith("attack", Active("CatDetailPicture").GetComponent<scSpineRenderController>().CurrentAni);

		// screenshot mode hides the name tag and moves the buttons away
		var almanac = Active("Almanac").GetComponent<scButtonHider>();
		EnginePlayer.Tap(Active("HideUI"));
		Frames(20);
		Assert.Null(Active("NameTagContent"));
		Assert.Equal(almanac.HideLocalPos, almanac.transform.localPosition);
		EnginePlayer.Tap(Active("ShowUI"));
		Frames(20);
		Assert.Equal("Cheese", Text("CatName"));
		Assert.Equal(almanac.ShowLocalPos, almanac.transform.localPosition);

		EnginePlayer.Tap(Active("CatRename"));
		Assert.Equal("Cheese", Text("CatNameInput"));
		Active("CatNameInput").GetComponent<UILabel>().text = "Tom";
		EnginePlayer.Tap(Active("CatNameOK"));
		Frames(2);
		Assert.True(Save.CatNames.IsOverrided(1));
		Assert.Equal("Tom", Text("CatName"));
		Assert.Equal("Tom", Text("CatDetailName"));

		EnginePlayer.Tap(Active("CatNameReset"));
		Assert.True(scDialog.isDialogAlive);
		EnginePlayer.Tap(Active("Dialog1"));   // Yes
		Frames(2);
		Assert.False(Save.CatNames.IsOverrided(1));
		Assert.Equal("Cheese", Text("CatDetailName"));
		Assert.Null(Active("CatNameReset"));
	}

	[Fact]
	public void FieldCatsWalkAndTheFieldScrolls()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		var cat = Own(2);
		Vector3 start = cat.transform.localPosition;
		RunUntil(() => cat.transform.localPosition != start, 20, 0.1f);
		RunUntil(() => cat.CurrentAni().StartsWith("waiting"), 20, 0.1f);
		var area = scCatFieldPositioner.Instance;
		Vector3 p = cat.transform.localPosition;
		Assert.InRange(p.x, area.LeftLocal, area.RightLocal);
		Assert.InRange(p.y, area.DownLocal, area.UpLocal);
		Assert.Equal((Vector2)p, cat.CInfo.PosInEvo);

		// a drag on the field moves it with the finger, no further than its limits, and it springs back
		Transform pivot = scField.Instance.CatParent.parent;
		var field = Active("Field").GetComponent<UIEventTrigger>();
		var scroll = scFieldScrollManager.Instance;
		Vector3 finger = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		EnginePlayer.SetMouse(finger, true);
		Frames(1);
		EventDelegate.Execute(field.onPress);
		float before = pivot.position.x;
		EnginePlayer.SetMouse(finger + new Vector3(Screen.height / 4f, 0f, 0f), true);
		Frames(2);
		Assert.Equal(before + 0.5f, pivot.position.x, 0.001f);   // a quarter of the screen's height is half a world unit
		finger += new Vector3(Screen.height * 4f, 0f, 0f);
		EnginePlayer.SetMouse(finger, true);
		Frames(2);
		float left = scroll.AbsoluteLimitLeft.position.x;
		Assert.Equal(left, SceneKit.Find("RelativeLimitLeft").transform.position.x, 0.001f);
		EnginePlayer.SetMouse(finger, false);
		Frames(1);
		EventDelegate.Execute(field.onRelease);
		Frames(300);
		Assert.Equal(left, SceneKit.Find("RelativeEndLeft").transform.position.x, 0.01f);

		Vector2 saved = cat.CInfo.PosInEvo;
		foreach (GameObject go in EnginePlayer.SceneObjects()) go.SendMessage("OnApplicationQuit");   // the save keeps where it is
		Restart();
		Assert.Equal(saved, (Vector2)scField.Instance.TotalCats_ClonedList[0].transform.localPosition);
	}

	[Fact]
	public void TargetedCatNoteShowsWhileItIsOutOfView()
	{
		ServerFixture.PointGameAt("http://127.0.0.1:9/");
		StartGame();
		Assert.Equal(Text("TargetCatSatietyLabel"), Text("TargetCatNotyLabel"));   // the targeted cat stands right of the view

		var field = Active("Field").GetComponent<UIEventTrigger>();
		Vector3 finger = new Vector3(Screen.width / 2f, Screen.height * 0.8f, 0f);
		EnginePlayer.SetMouse(finger, true);
		Frames(1);
		EventDelegate.Execute(field.onPress);
		EnginePlayer.SetMouse(finger - new Vector3(500f, 0f, 0f), true);   // scrolled left to it
		Frames(2);
		EnginePlayer.SetMouse(finger - new Vector3(500f, 0f, 0f), false);
		EventDelegate.Execute(field.onRelease);
		Frames(30);
		Assert.Null(Active("TargetCatNotyLabel"));
	}
}
