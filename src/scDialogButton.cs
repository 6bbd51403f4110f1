/*
 * Handles a dialog button press: finds the enclosing scDialog, closes the top dialog when its Info
 * has AutoClose set, then runs ClickedBehaviour if assigned.
 */
using UnityEngine;
using System.Collections; using System.Collections.Generic;
using WELRIRIO;


public class scDialogButton : MonoBehaviour
{
    public UILabel BtnName;
    public WELRIRIO.Util.DelegateVoid0Param ClickedBehaviour;

    public void Clicked()
    {
        var dlg = Util.GetNearestParent<scDialog>(this);
        if (dlg.CurrentInfo.AutoClose)
            scDialog.DestroyLast();

        if (ClickedBehaviour != null)
            ClickedBehaviour();
    }
}
