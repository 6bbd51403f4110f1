/*
 * Keeps the coin-factory button hidden until the ad manager reports the interstitial loaded and
 * the game is ready to play. It then shows the button and re-checks the notification badge every 3
 * seconds, ignoring pause, until the object is destroyed. A click refreshes the badge and opens
 * the coin factory.
 */
using UnityEngine;

using WELRIRIO;

using System.Collections;
using System.Collections.Generic;

public class scBtnInterstitial : scEventRecver
{
    [SerializeField]
    private GameObject GrealBtn;
    [SerializeField]
    private GameObject GNoty;

    CoroutineClass cc;

    private void Start()
    {
        // Stops any earlier loop first, so a second run of Start does not leave two loops
        // refreshing.
        cc.StopIfNotNull();
        cc = mainloop().VPlay();
    }

    private void OnDestroy()
    {
        cc.StopIfNotNull();
    }

    IEnumerator mainloop()
    {
        GrealBtn.SetActiveSmart(false);
        while (!scSingleToneForMB<scGoogleAdmobManager>.Instance.InterstitialLoadFinished)
            yield return null;

        while (!scGameManager.ReadyToPlay)
            yield return null;

        GrealBtn.SetActiveSmart(true);
        Refresh();
        while (true)
        {
            yield return CWait.ForSeconds_IgnorePause(3f);
            Refresh();
        }
    }


    public void WhenClicked()
    {
        Refresh();
        scSingleToneForMB<scCoinFactory>.Instance.Open();
    }

    public void Refresh()
    {
        // The badge follows IsCoinFactoryAvail_AndRefresh, which is called on every refresh, so
        // its own side effects also run every 3 seconds.
        GNoty.SetActiveSmart(HDModel.StatusHolder<SaveData>.Instance.IsCoinFactoryAvail_AndRefresh());
    }
}
