// The buttons under the 2048 board: undo (scPuzzleReverter; scButtonUndo shows it while an undo can be asked for)
// and restart (scPuzzleRestarter).
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class PuzzleButtons
{
	public static void Build(Transform ui)
	{
		var undoArea = Obj("UndoArea", ui, -200f, -600f);
		var reverter = undoArea.AddComponent<scPuzzleReverter>();
		var shower = undoArea.AddComponent<scButtonUndo>();
		var undo = Button("Undo", undoArea, reverter, "WhenRevertClicked");
		Set(shower, "btnUndo", undo.gameObject.AddComponent<HDViewController.HDButton>());
		undo.gameObject.SetActive(false);

		OnTap(Make<scPuzzleRestarter>("Restart", ui, 200f, -600f), "WhenClicked");
	}
}
