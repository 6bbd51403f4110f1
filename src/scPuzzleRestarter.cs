/*
 * Handles the restart button. It shows a yes/no confirmation only when scPuzzleMain reports that a
 * restart is possible, and calls Restart only when the first button is chosen.
 */
using UnityEngine;
using WELRIRIO;
public class scPuzzleRestarter : scSingleToneForMB<scPuzzleRestarter> {

    public bool CanRestart()
    {
        return (scSingleToneForMB<scPuzzleMain>.Instance.CanRestart() == Defines.RestartState.OK);
    }
    public void WhenClicked()
    {
        Defines.RestartState rs = scSingleToneForMB<scPuzzleMain>.Instance.CanRestart();
        if(rs == Defines.RestartState.OK)
        {
            // The second button has no handler, so choosing it just dismisses the dialog.
            scDialog.Create(new scDialog.Info()
            {
                IsDialogBackgroundTransparent = true,
                NumberofButtons = 2,
                Btn1Text = "YES".LocaleIt(),
                Btn2Text = "NO".LocaleIt(),
                ShowText = "RestartConfirmMessage".LocaleIt(),
                Btn1Clicked = () =>
                {
                    scSingleToneForMB<scPuzzleMain>.Instance.Restart();
                }
            });
        }
    }
}
