/*
 * Tab button that passes its RankingType to scRankingMain.TabClicked.
 */
using UnityEngine;
using WELRIRIO;
using Defines = WELRIRIO.Defines;

public class scRankingTab : MonoBehaviour {
    public GameObject Chosen;
    public Defines.RankingType MyRankingType;

    public void WhenClicked()
    {
        scRankingMain.Instance.TabClicked(MyRankingType);
    }
}
