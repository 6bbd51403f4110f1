/*
 * Keyboard controls for the puzzle: Backspace registers a revert, and the arrow keys register
 * moves. Start disables the component, so Update runs only after other code enables it again.
 */
using UnityEngine;

using WELRIRIO;
using HDModel;



public class scEditorController : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        enabled = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Each key is tested on its own, so keys pressed in the same frame register in the order
        // revert, down, left, right, up.
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            scSingleToneForMB<scPuzzleMain>.Instance.RegisterRevert();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(Defines.PuzzleMoveDirection.Down);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(Defines.PuzzleMoveDirection.Left);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(Defines.PuzzleMoveDirection.Right);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(Defines.PuzzleMoveDirection.Up);
        }
    }
}
