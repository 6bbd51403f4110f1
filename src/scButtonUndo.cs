using UnityEngine;
using WELRIRIO;
using ZO.Defines;

public class scButtonUndo : MonoBehaviour
{
    [SerializeField]
    HDViewController.HDButton btnUndo;

    void Update()
    {
        UndoState state = scSingleToneForMB<scPuzzleMain>.Instance.CanRevert();

        btnUndo.SetActiveSmart(state == UndoState.Available || state == UndoState.NotEnoughUndoPrice || state == UndoState.NotEnoughReturnPrice);
    }
}
