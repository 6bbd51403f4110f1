/*
 * Runs a nickname change dialog gated by a cooldown. Open either shows the panel with the current
 * nickname filled in or reports the time left. Submit sends the new nickname through
 * scNetworkLoading and closes the panel.
 */
using UnityEngine;
using WELRIRIO;

public class scUserNameChanger : scSingleToneForMB<scUserNameChanger> {
    public GameObject Content;
    [SerializeField]
    UILabel lb_input;

    public void Open()
    {
        // Time left is LastNickTime plus the cooldown in seconds, minus LoginCache's current UTC.
        // For example, a change at 10:00 with a 3600 s cooldown, checked at 10:30, leaves 30
        // minutes and blocks opening.
        System.TimeSpan left = HDModel.StatusHolder<SaveData>.Instance.LastNickTime + System.TimeSpan.FromSeconds(RefTable.StubValues.NicknameChangeCooldown) - SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;
        if(left.TotalSeconds <= 0)
        {
            this.Content.SetActiveSmart(true);
            scBackButtonStack.Instance.PushBackbuttonAction(this, Close);

            lb_input.text = LoginCache.UserNickname;
        }
        else
        {
            scMessageNoty.Instance.MessageStart("NickChangeFailCooldown".LocaleIt(Util.ToReadableString(left)));
        }
    }
    public void Close()
    {
        this.Content.SetActiveSmart(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    public void WhenSubmit()
    {
        scNetworkLoading.Instance.LoadingForWhile(new Request.ToGameServer.Nickname(this.lb_input.text).Waiter);
        // The panel closes right away, without waiting for the request's result.
        Close();
    }

}
