/*
 * Shows a ranking list per RankingType with selectable tabs. TabClicked highlights the chosen tab
 * and calls Initialize with the saved TopRankings JSON. Initialize caches the parsed JSON in
 * last_ranking_dictionary, so a call with null or empty text reuses the last parse. The grid's
 * rows are trimmed or grown to match the entry count and filled in order. The player's own line is
 * then set from MyRankingFromServer and MyLastSentScore.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using WELRIRIO;
using Defines = WELRIRIO.Defines;

public class scRankingMain : scEventRecverSingleton<scRankingMain> {

    public GameObject Content;
    [SerializeField]
    UILabel lb_myRanking;

    [SerializeField]
    UIScrollView scrollView;
    [SerializeField]
    UIGrid grid;
    [SerializeField]
    GameObject TheresNoRankingHere;
    
    [SerializeField]
    Transform DeletedChildrens;

    [SerializeField]
    List<scRankingTab> lsTabs;
    /// <summary>
    /// Kept so a nickname change can redraw the same tab.
    /// </summary>
    public Defines.RankingType CurrentShowingRankingType = Defines.RankingType.Cat2048Score;

    public bool IsShowing
    {
        get
        {
            return Content.activeSelf;
        }
    }

    public void TabClicked(Defines.RankingType rt)
    {
        this.CurrentShowingRankingType = rt;
        lsTabs.VRunEach(v => v.Chosen.SetActiveSmart(v.MyRankingType == rt));
        Initialize(rt, HDModel.StatusHolder<SaveData>.Instance.TopRankings);
    }

    public void SetMyRanking(int ranking, int score, decimal percentage)
    {
        // A ranking of 0 is treated as not ranked.
        if(ranking == 0)
        {
            this.lb_myRanking.text = "YouAreNotRankedIn".LocaleIt();
        }
        else
        {
            // N0 adds group separators in the current culture, e.g. 12345 becomes "12,345"; N2
            // gives two decimals, e.g. 0.5 becomes "0.50".
            this.lb_myRanking.text = "MyRankingText".LocaleIt(ranking.ToString("N0"), LoginCache.UserNickname, score.ToString("N0"), percentage.ToString("N2"));
        }
    }
    
    public void Open()
    {
        // The guard stops a second Open from pushing another back-button entry or rebuilding the
        // list.
        if (!Content.activeSelf)
        {
            this.Content.SetActiveSmart(true);
            scBackButtonStack.Instance.PushBackbuttonAction(this, Close);
            this.TabClicked(Defines.RankingType.Cat2048Score);
        }
    }
    public void Close()
    {
        Content.SetActive(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    /// <summary>
    /// Redraws the current tab so rows and the own-ranking line pick up the new nickname from
    /// LoginCache.
    /// </summary>
    public override IEnumerator Event_NicknameChanged(string to)
    {
        TabClicked(this.CurrentShowingRankingType);
        yield break;
    }

    /// <summary>
    /// Holds the most recently parsed ranking JSON and is replaced only when non-empty text is
    /// passed in.
    /// </summary>
    Dictionary<string, object> last_ranking_dictionary;
    public void Initialize(Defines.RankingType rt, string TotalRankingData = null)
    {
        this.CurrentShowingRankingType = rt;
        if(false == TotalRankingData.IsNullOrEmpty())
        {
            last_ranking_dictionary = ANMiniJSON.Json.Deserialize(TotalRankingData) as Dictionary<string, object>;
        }

        Dictionary<string, object> total = this.last_ranking_dictionary;
        
        // Each ranking type's list is looked up by the enum's name.
        List<object> current = total.GetValue(rt.ToString()) as List<object>;

        List<Transform> lsCurrentItem = grid.transform.ToList();
        
        int len = 0;
        if(current != null)
        {
            len = current.Count;
        }

        // Unity's Destroy is deferred to the end of the frame, so extra rows are reparented first
        // to make childCount fall inside this loop.
        while (grid.transform.childCount > len)
        {
            var child = grid.GetChild(0);
            child.parent = DeletedChildrens;
        }
        NGUITools.DestroyChildren(DeletedChildrens);

        // Grows the grid up to the entry count; for example, 3 existing rows and 5 entries create
        // 2 new rows.
        while (grid.transform.childCount < len)
        {
            grid.CreateChild<scRankingSingleItem>(scPrefabs.Instance.PrefabRankingSingleItem);
        }

        if (current != null)
        {
            List<scRankingSingleItem> lsChild = grid.transform.ToList().VConvert(v => v.GetComponent<scRankingSingleItem>());

            TheresNoRankingHere.SetActiveSmart(false);

            // Entry i fills grid child i. Each entry uses short keys: s is score, r is rank, u is
            // uid, n is nickname, and info is extra text. Missing numbers become 0.
            for (int i = 0; i < current.Count; i++)
            {
                object v = current[i];
                scRankingSingleItem single = lsChild[i];
                var dic = v as Dictionary<string, object>;
                int score = dic.GetValue("s").ToInt(0);
                int ranking = dic.GetValue("r").ToInt(0);
                int uid = dic.GetValue("u").ToInt(0);
                string nickname = dic.GetValue("n").ToStringSmart();
                string sinfo = dic.GetValue("info").ToStringSmart();
                single.Initialize(ranking, uid, nickname, score, sinfo);
            }
            grid.Reposition();
            scrollView.ResetPosition();
        }
        else
        {
            // With no list for this type, the empty notice is shown and every row is removed.
            TheresNoRankingHere.SetActiveSmart(true);
            this.Clear();
        }

        RankingData rdd = HDModel.StatusHolder<SaveData>.Instance.MyRankingFromServer;
        int rankingold = rdd.GetRanking(rt);
        float percentage = rdd.GetRankingRatio(rt);

        // MyLastSentScore is keyed by the enum's integer value and defaults to 0.
        this.SetMyRanking(rankingold, HDModel.StatusHolder<SaveData>.Instance.MyLastSentScore.GetValue((int)rt, 0), (decimal)percentage);
        
    }

    /// <summary>
    /// Uses the same reparent-then-destroy steps as Initialize, so childCount reaches 0 and the
    /// loop ends.
    /// </summary>
    void Clear()
    {
        while (grid.transform.childCount > 0)
        {
            var child = grid.GetChild(0);
            child.parent = DeletedChildrens;
        }
        NGUITools.DestroyChildren(DeletedChildrens);
    }
}
