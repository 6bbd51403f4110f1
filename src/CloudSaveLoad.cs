/*
 * Cloud save and load each start a coroutine and pass it to scNetworkLoading's LoadingForWhile.
 * Each coroutine first tries a Google Play login if none has succeeded yet. If login still fails,
 * it shows a localized notice and stops; otherwise it waits for the matching game-server request
 * to finish.
 */
using WELRIRIO;
using System.Collections;

public class CloudSaveLoad : SingleTone<CloudSaveLoad> {

    public void CloudSave() {
        scNetworkLoading.Instance.LoadingForWhile(CloudSave_Coroutine().VPlay());
    }

    public void CloudLoad() {
        scNetworkLoading.Instance.LoadingForWhile(CloudLoad_Coroutine().VPlay());
    }

    IEnumerator CloudSave_Coroutine() {
        if(!SingleTone<LoginGooglePlay>.Instance.LoginSucceeded)
            yield return SingleTone<LoginGooglePlay>.Instance.Login().VPlay();

        // Login is checked again after the attempt because Login can finish without success. The
        // server request is sent only after a successful login.
        if(SingleTone<LoginGooglePlay>.Instance.LoginSucceeded == false) {
            scSingleToneForMB<scMessageNoty>.Instance.MessageStart("NeededSocialLogin".LocaleIt(), 0.35f, 0.03f);
            yield break;
        }

        yield return new Request.ToGameServer.CloudSave().Waiter;
    }

    IEnumerator CloudLoad_Coroutine() {
        if(!SingleTone<LoginGooglePlay>.Instance.LoginSucceeded)
            yield return SingleTone<LoginGooglePlay>.Instance.Login().VPlay();

        if(SingleTone<LoginGooglePlay>.Instance.LoginSucceeded == false) {
            scSingleToneForMB<scMessageNoty>.Instance.MessageStart("NeededSocialLogin".LocaleIt(), 0.35f, 0.03f);
            yield break;
        }
        yield return new Request.ToGameServer.CloudLoad().Waiter;
    }
}
