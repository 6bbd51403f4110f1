/*
 * Each frame, shows the undo button only while the puzzle's revert check reports OK or either of
 * the two not-enough-price states, and hides it for any other state.
 */
using UnityEngine;
using WELRIRIO;
using static WELRIRIO.Defines;

public class scButtonUndo : MonoBehaviour
{
    [SerializeField]
    HDViewController.HDButton btnUndo;

    void Update()
    {
        UndoState state = scSingleToneForMB<scPuzzleMain>.Instance.CanRevert();

        btnUndo.SetActiveSmart(state == UndoState.OK || state == UndoState.NotEnoughUndoPrice || state == UndoState.NotEnoughReturnPrice);
    }
}
