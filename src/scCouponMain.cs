/*
 * Runs a coupon entry panel. The typed text is upper-cased, passed through ZipString and compared
 * against a few fixed encoded values, each of which triggers a local action on save data or the
 * puzzle. Any other text is sent to the server as a coupon request through scNetworkLoading. The
 * panel closes after every submission, whatever branch ran.
 */
using UnityEngine;
using System.Collections;

using WELRIRIO;
using System;

public class scCouponMain : scSingleToneForMB<scCouponMain> {

    public GameObject Content;
    [SerializeField]
    UILabel lb_input;

    public void Open()
    {
        this.Content.SetActive(true);
        scBackButtonStack.Instance.PushBackbuttonAction(this, Close);
    }

    public void WhenSubmit()
    {
        // Only the encoded form is compared, so each literal below must come from these same
        // ToUpper then ZipString steps.
        string coupon = this.lb_input.text.ToUpper().ZipString();
        if (coupon == "eNpz9nB1DHEL9fFxdXNzdQ4BACH/BEY=")
        {
            HDModel.StatusHolder<SaveData>.Instance.CheatFullEffect = !HDModel.StatusHolder<SaveData>.Instance.CheatFullEffect;
        }
        else if (coupon == "eNpz9nB1DPH1D3J1dgxx8/d3AQAm0ASZ")
        {
            HDModel.StatusHolder<SaveData>.Instance.AddMoney(Defines.ResourceType.CatCoin, 10000);
        }
        else if (coupon == "eNpz9nB1DPH1D3J1dgxx8wz2AAAmygSb")
        {
            HDModel.StatusHolder<SaveData>.Instance.AddMoney(Defines.ResourceType.Fish, 10000);
        }
        else if(coupon == "eNpz9nB1DPH29PHxjQx29XEDACKMBGI=")
        {
            scPuzzleMain.Instance.StartANewGame();
        }
        else
        {
            scNetworkLoading.Instance.LoadingForWhile(CouponWork().VPlay());
        }
        Close();
    }
    public void Close()
    {
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
        Content.SetActive(false);
    }
    
    IEnumerator CouponWork()
    {
        // The server request gets the plain upper-cased text, not the zipped form.
        Request.ToIAPServer.Coupon work = new Request.ToIAPServer.Coupon(this.lb_input.text.ToUpper(), string.Empty);
        yield return work.Waiter;
        if(work.RESULT)
        {
        }
    }
}
