/*
 * Shows the white backdrop and both logo textures with the splash hidden. IsPlaying stays true
 * through a three-second wait that ignores pause. Afterwards the network loading logo is turned
 * on, if that loader exists.
 */
using System.Collections;
using UnityEngine;
using WELRIRIO;

public class scConnect_CIAnimation : MonoBehaviour {
    [SerializeField]
    UISprite spr_white;

    [SerializeField]
    UITexture txt_honeydew;

    [SerializeField]
    UITexture txt_inferno;

    [SerializeField]
    UITexture txt_splash;

    public bool IsPlaying = false;

    void Start() {
        playlogo().VPlay();
    }

    IEnumerator playlogo() {
        spr_white.alpha = 1;
        txt_honeydew.alpha = 1;
        txt_inferno.alpha = 1;
        txt_splash.alpha = 0;

        IsPlaying = true;
        yield return CWait.ForSeconds_IgnorePause(3.0f);
        IsPlaying = false;

        if(scNetworkLoading.HasInstance) {
            scNetworkLoading.Instance.LoadingLogo = true;
        }
    }
}
