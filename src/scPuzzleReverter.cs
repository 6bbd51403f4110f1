/*
 * Drives the undo button. It asks scPuzzleMain for an UndoState. When the state is OK, it shows a
 * two-button confirm dialog whose text depends on whether a cat-coin return amount applies.
 * Otherwise it shows a message chosen by the failure state.
 */
using UnityEngine;

using WELRIRIO;
using Defines = WELRIRIO.Defines;

public class scPuzzleReverter : scSingleToneForMB<scPuzzleReverter> {
    public bool CanRevert()
    {
        return scPuzzleMain.Instance.CanRevert() == Defines.UndoState.OK;
    }

    public void WhenRevertClicked()
    {
        scDialog.Info info = new scDialog.Info();
        info.IsDialogBackgroundTransparent = true;
        // The state is read once and drives every branch below, while RevertCatcoinReturnAmount is
        // queried again wherever it is shown or charged.
        Defines.UndoState cur = scPuzzleMain.Instance.CanRevert();
        if (cur == Defines.UndoState.OK)
        {
            info.NumberofButtons = 2;
            info.Btn1Text = "YES".LocaleIt();
            info.Btn2Text = "NO".LocaleIt();
            // Message 1 shows both the return amount and the undo price; message 2 shows only the
            // price.
            if (scPuzzleMain.Instance.RevertCatcoinReturnAmount() > 0)
            {
                info.ShowText = "UndoConfirmMessage1".LocaleIt(scPuzzleMain.Instance.RevertCatcoinReturnAmount(), RefTable.StubValues.UndoPrice);
            }
            else
            {
                info.ShowText = "UndoConfirmMessage2".LocaleIt(RefTable.StubValues.UndoPrice);
            }
            info.Btn1Clicked = () =>
            {
                // YES charges the return amount plus UndoPrice before the revert is registered.
                // For example, a return of 30 with a price of 50 deducts 80 CatCoin. The amount is
                // read again at click time, not when the dialog opened.
                HDModel.StatusHolder<SaveData>.Instance.AddMoney(Defines.ResourceType.CatCoin, -(scPuzzleMain.Instance.RevertCatcoinReturnAmount() + RefTable.StubValues.UndoPrice));
                scPuzzleMain.Instance.RegisterRevert();
            };
            scDialog.Create(info);
        }
        else
        {
            info.NumberofButtons = 1;
            info.Btn1Text = "OK".LocaleIt();
            // Each failure state maps to its own localized key; a state not matched below produces
            // no message.
            if (cur == Defines.UndoState.NoStackLeft)
            {
                scMessageNoty.Instance.MessageStart("UndoConfirmMessage5".LocaleIt(RefTable.StubValues.UndoPrice));
            }
            else if (cur == Defines.UndoState.NotEnoughUndoPrice)
            {
                scMessageNoty.Instance.MessageStart("UndoConfirmMessage3".LocaleIt(RefTable.StubValues.UndoPrice));
            }
            else if (cur == Defines.UndoState.NotEnoughReturnPrice)
            {
                scMessageNoty.Instance.MessageStart("UndoConfirmMessage4".LocaleIt(scPuzzleMain.Instance.RevertCatcoinReturnAmount()));
            }
            else if (cur == Defines.UndoState.UndoLimitExceed)
            {
                scMessageNoty.Instance.MessageStart("UndoConfirmMessage6".LocaleIt());
            }
        }
    }
}
