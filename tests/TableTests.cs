// The Scripts keys the code asks for (src/Resources/Data/Scripts.txt) and the 2048 rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using HDModel;
using Simulator;
using UnityEngine;
using WELRIRIO;
using Xunit;
using Dir = WELRIRIO.Defines.PuzzleMoveDirection;

/// <summary>
/// Tests that check the Scripts table against the locale keys the source asks for, and the 2048
/// move rules of Simulator.Game; the constructor loads the tables and the save before each test, so
/// every test here starts from loaded data in the fresh folder the base class makes.
/// </summary>
public class TableTests : GameTest
{
	public TableTests() { LoadTablesAndSave(); }

	/// <summary>
	/// The five languages in which every checked key must have text; each language's highest
	/// placeholder index must match the English one.
	/// </summary>
	static readonly SystemLanguage[] Languages = { SystemLanguage.Korean, SystemLanguage.English,
		SystemLanguage.Japanese, SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional };

	/// The source tree: above the test's output folder, else above this file's folder.
	public static string SourceRoot([CallerFilePath] string here = "")
	{
		// The build output folder is tried first, then the folder of the calling source file that
		// CallerFilePath supplies; each start is walked up to the file-system root until a
		// directory holding src/Game.csproj is found.
		foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(here) })
			for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj")))
					return Path.Combine(d.FullName, "src");
		// Reached only when neither walk finds the project file.
		throw new DirectoryNotFoundException("src/Game.csproj not found");
	}

	/// Literal keys handed to LocaleIt / LocaleTable.Get / SetTerm, and keys the scenes give scLocaleObjectForUILabel.
	static SortedSet<string> LiteralKeysInSources()
	{
		// Matches the body of a quoted C# literal: one or more characters that are either not a
		// quote or backslash, or a backslash with any next character, so an escaped quote stays
		// inside capture group 1.
		var key = "\"((?:[^\"\\\\]|\\\\.)+)\"";
		// Each pattern puts the literal key in group 1: a literal before .LocaleIt(, the first
		// argument of LocaleIt, the first argument of Get or TryGet on a LocaleTable instance, the
		// first argument of SetTerm or SetText, or a literal assigned to CurrentKey; keys held in
		// variables or built by concatenation are not matched.
		var patterns = new[] {
			new Regex(key + @"\s*\.LocaleIt\("),
			new Regex(@"LocaleIt\(\s*" + key + @"\s*[,)]"),
			new Regex(@"LocaleTable>?\.Instance\.(?:Get|TryGet)\(\s*" + key + @"\s*[,)]"),
			new Regex(@"\.(?:SetTerm|SetText)\(\s*" + key + @"\s*[,)]"),
			new Regex(@"CurrentKey\s*=\s*" + key + @"\s*[;,]"),
		};
		// Ordinal ordering makes a key used in several files count once and keeps the report order
		// stable.
		var keys = new SortedSet<string>(StringComparer.Ordinal);
		foreach (string file in Directory.GetFiles(SourceRoot(), "*.cs", SearchOption.AllDirectories)) {
			string rel = Path.GetRelativePath(SourceRoot(), file);
			// Skips the obj and bin folders directly under src, so build output files are not
			// scanned.
			if (rel.StartsWith("obj" + Path.DirectorySeparatorChar) || rel.StartsWith("bin" + Path.DirectorySeparatorChar)) continue;
			string text = File.ReadAllText(file);
			foreach (Regex r in patterns)
				foreach (Match m in r.Matches(text))
					keys.Add(Regex.Unescape(m.Groups[1].Value));
		}
		return keys;
	}

	static int HighestPlaceholder(string s)
	{
		// Gives the largest N found after an opening brace, or -1 when there is none; for "{0} of
		// {2}" it gives 2, so only the top index is compared, not the full set.
		return Regex.Matches(s, @"\{(\d+)").Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(-1).Max();
	}

	[Fact]
	public void EveryKeyTheCodeAsksForIsInScripts()
	{
		var keys = LiteralKeysInSources();
		// Guards against a scan that matched almost nothing, which would let every later check
		// pass vacuously.
		Assert.True(keys.Count > 50, "the source scan found only " + keys.Count + " keys");
		var missing = new List<string>();
		foreach (string k in keys) {
			RefTable.ScriptsDataRow row = RefTable.ScriptsModel.Instance.Find(r => r.Key == k);
			// Missing keys are collected so one failure lists them all, while a bad text fails at
			// once.
			if (row == null) { missing.Add(k); continue; }
			int english = HighestPlaceholder(row.GetString(SystemLanguage.English));
			foreach (SystemLanguage l in Languages) {
				Assert.False(string.IsNullOrEmpty(row.GetString(l)), k + " has no " + l + " text");
				Assert.True(HighestPlaceholder(row.GetString(l)) == english, k + ": " + l + " placeholders differ from English");
			}
		}
		Assert.Empty(missing);

		// keys built at run time, through the code that builds them, in every language (a text asking for more
		// arguments than the code passes throws here)
		GameSystem gs = SingleTone<GameSystem>.Instance;
		// Switches the current language on the save before the texts for that language are built.
		foreach (SystemLanguage l in Languages) {
			StatusHolder<SaveData>.Instance.CurrentLanguage = l;
			var texts = new List<string>();
			// FindAll with an always-true filter takes every row.
			foreach (RefTable.CatDataRow cat in RefTable.CatModel.Instance.FindAll(v => true)) {
				texts.Add(cat.CatNameForThisLanguage);
				texts.Add(cat.CatAbilityForThisLanguage(1));
				texts.Add(cat.CatAbilityForThisLanguage(1, 2));
				texts.Add(("AlmanacGrade" + cat.Rating.Value).LocaleIt()); // scAlmanacSingleItem.InitializeAsLine(grade)
			}
			foreach (RefTable.MissionDataRow m in RefTable.MissionModel.Instance.FindAll(v => true))
				texts.Add(m.MakeMissionText(0));
			foreach (RefTable.StoreDataRow s in RefTable.StoreModel.Instance.FindAll(v => true)) // scStorePurchase
				texts.Add((s.PriceType.ToString() + "NotEnoughAboutAndAmount").LocaleIt(1L));
			foreach (Defines.PuzzleMoveDirection d in Enum.GetValues(typeof(Defines.PuzzleMoveDirection))) texts.Add(gs.PuzzleDirectionToStr(d));
			foreach (Defines.StoreGoodsType g in Enum.GetValues(typeof(Defines.StoreGoodsType))) texts.Add(gs.StoregoodsNameToStr(g));
			foreach (Defines.StorePriceType p in Enum.GetValues(typeof(Defines.StorePriceType))) texts.Add(gs.StorePriceTypeNameToStr(p));
			foreach (Defines.ResourceType r in Enum.GetValues(typeof(Defines.ResourceType))) texts.Add(gs.ResourceNameForCurrentLanguage(r));
			Assert.All(texts, t => Assert.DoesNotContain("is not Exist", t));
		}
	}

	// ---- the 2048 rules (Simulator.Game and Scene) with the shipped GlobalReg

	static Game Board(params int[] cells)
	{
		// Fills nodes in index order, four to a row, so index 8 is the first cell of the third
		// row; nodes past the given cells are not set here.
		var g = new Game(null);
		for (int i = 0; i < cells.Length; i++) g.LastScene.GetNode(i).number = cells[i];
		return g;
	}

	static int[] Cells(Scene s) { return s.MyNodes.Select(n => n.number).ToArray(); }

	/// <summary>
	/// An empty cat list, zero and null, so only the board rules act on the move.
	/// </summary>
	static Game.MoveResult Move(Game g, Dir d) { return g.TryMoveAndGetNextRegen_Register(d, new List<CatInfo>(), 0m, null); }

	[Fact]
	public void AMoveMergesEqualNeighboursOnceAndAddsTheirScore()
	{
		Game g = Board(2, 2, 2, 2,
		               4, 4, 8, 8,
		               2, 0, 0, 2,
		               2, 4, 8, 16);
		// Read before the move, because the one new tile must carry this number.
		int next = g.LastScene.Next[0];
		Move(g, Dir.Left);
		int[] cells = Cells(g.LastScene);
		// Row 2,2,2,2 gives 4,4 because each tile merges at most once; 4,4,8,8 gives 8,16; 2,0,0,2
		// gives 4; the last row has no equal neighbours and stays as it is.
		int[] expected = { 4, 4, 0, 0,  8, 16, 0, 0,  4, 0, 0, 0,  2, 4, 8, 16 };
		// exactly one new tile (the scene's "next" number) on a cell the move left empty
		int[] fresh = Enumerable.Range(0, 16).Where(i => cells[i] != expected[i]).ToArray();
		Assert.Single(fresh);
		Assert.Equal(0, expected[fresh[0]]);
		Assert.Equal(next, cells[fresh[0]]);
		Assert.Equal(new List<int> { fresh[0] }, g.LastScene.NewGeneratedNode);
		// One ScoreFor entry per merge result: 4 and 4 from row one, 8 and 16 from row two, 4 from
		// row three.
		long score = new[] { 4, 4, 8, 16, 4 }.Sum(n => (long)RefTable.GetGlobalRegInt("ScoreFor" + n));
		Assert.Equal(score, g.TotalScore);
		Assert.Equal(score, g.LastScene.Gained_Score);

		// vertical: a column 2,2,4,4 (top to bottom) moved down gives 4,8 at the bottom
		g = Board(2, 0, 0, 0,  2, 0, 0, 0,  4, 0, 0, 0,  4, 0, 0, 0);
		Move(g, Dir.Down);
		// Cells 8 and 12 are the first column of the two bottom rows: the two 4s merge into 8 at
		// the bottom, and the two 2s into 4 above it.
		Assert.Equal(new[] { 4, 8 }, new[] { 8, 12 }.Select(i => g.LastScene.GetNode(i).number));
		Assert.Equal(RefTable.GetGlobalRegInt("ScoreFor4") + RefTable.GetGlobalRegInt("ScoreFor8"), g.TotalScore);
	}

	[Fact]
	public void ADirectionThatMovesNothingIsNotMovableAndAddsNoTile()
	{
		Game g = Board(2, 4, 0, 0,
		               8, 0, 0, 0);
		// Both filled cells of the first row and the 8 below them already sit against the left and
		// top edges with no equal neighbours, so neither direction moves a tile.
		Assert.False(g.IsMovable(Dir.Left));
		Assert.False(g.IsMovable(Dir.Up));
		Assert.True(g.IsMovable(Dir.Right));
		Assert.True(g.IsMovable(Dir.Down));
		int[] before = Cells(g.LastScene);
		Game.MoveResult r = Move(g, Dir.Left);
		// A move that changes nothing adds no scene, yet the result still carries a scene equal to
		// the board.
		Assert.Equal(1, g.SceneCount);
		Assert.Equal(before, Cells(g.LastScene));
		Assert.Equal(before, Cells(r.CreatedScene));
		Assert.Empty(r.CombinedNodes);

		// Alternating 2 and 4 leave no equal neighbours in any row or column.
		Assert.False(Board(2, 4, 2, 4, 4, 2, 4, 2, 2, 4, 2, 4, 4, 2, 4, 2).IsMovable(Dir.Right)); // a full board without pairs
	}
}
