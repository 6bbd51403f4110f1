/*
 * Fills one ranking row. It lights the icon for the rank, sets the rank label and the
 * name-and-score text, and highlights the row when its uid matches the logged-in user, whose local
 * nickname is then shown.
 */
using UnityEngine;
using WELRIRIO;

public class scRankingSingleItem : scSingleToneForMB<scRankingSingleItem> {
    public GameObject Content;
    [SerializeField]
    GameObject[] RankingIcons;
    [SerializeField]
    UILabel lbRanking;
    [SerializeField]
    UILabel lbText;
    [SerializeField]
    GameObject gMyself;
    public int UID;

    public void Initialize(int ranking, int uid, string rankername, int score, string info)
    {
        bool isMe = uid == LoginCache.UID;

        UID = uid;
        // Icon i shows when ranking-1 == i, so rank 1 lights the first icon. Rank 0, or a rank
        // past the array length, lights none.
        this.RankingIcons.VRunEachIndexed((i, g) =>
        {
            g.SetActiveSmart(ranking - 1 == i);
        });

        lbRanking.text = "RankingIs".LocaleIt(ranking);
        if (isMe)
            lbText.text = "SingleRankingText".LocaleIt(LoginCache.UserNickname, score);
        else
            lbText.text = "SingleRankingText".LocaleIt(rankername, score);
        this.gMyself.SetActiveSmart(isMe);
        // Zero-padding to 12 digits makes names sort by rank as text, e.g. 7 becomes
        // "000000000007".
        name = ranking.ToString("000000000000");
    }
}
