/*
 * Gives UI buttons one place to call, each method opening a screen through that screen's
 * singleton.
 */
using UnityEngine;
using WELRIRIO;
using HDModel;

public class scCommonButtonEvents : WELRIRIO.scSingleToneForMB<scCommonButtonEvents> {

    public void OpenStore()
    {
        scStoreMain.Instance.Open();
    }

    public void OpenSetting()
    {
        scSettingMain.Instance.Open();
    }
    public void OpenAlmanac()
    {
        scAlmanacMain.Instance.Open();
    }

    public void OpenRanking()
    {
        scRankingMain.Instance.Open();
    }
    
    public void OpenOfferwall()
    {
        // Korean players get the Tnk offerwall, and every other language gets Tapjoy.
        if (StatusHolder<SaveData>.Instance.CurrentLanguage == SystemLanguage.Korean)
            Model.HDOfferwall.ShowTnk();
        else
            Model.HDOfferwall.ShowTapjoy();
    }

	public void OpenNicknameChange()
	{
        scUserNameChanger.Instance.Open();
    }
	public void OpenFoodUpgrade()
	{
		scUpgradeMain.Instance.Open();
    }

}
