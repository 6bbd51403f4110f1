using UnityEngine;

using WELRIRIO;
using HDModel;


/// <summary>
/// Sets the label to a black localized "(Clear!)" prefix followed by the mission's text for the
/// given count, and matches the sprite width to scMission's spr_width.
/// </summary>
public class scMissionClearEffect : MonoBehaviour
{
    [SerializeField]
    private UILabel lb;
    [SerializeField]
    private UISprite spr;

    public void Initialize(int mission, int count)
    {
        RefTable.MissionDataRow m = RefTable.GetMission(mission);

        lb.text = "[000000](" + "Clear!".LocaleIt() + ") [-]"
            + m.MakeMissionText(count);
        spr.width = scMission.Instance.spr_width;
    }
}
