/*
 * Applies a reward bundle to the save data and shows it in a popup. GainAndOpen runs _GainAndOpen,
 * which calls Gain, plays a gacha animation per cat, waits for any server confirm and then opens
 * the popup. Gain credits coins and fish, rolls gacha cats and adds cats by id. It then builds a
 * localized summary text and saves everything. ResourceGain collects the rewards before this, and
 * GainResult carries the outcome back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WELRIRIO;
using static WELRIRIO.Defines;
using HDModel;

public class scResourceGainPopup : scSingleToneForMB<scResourceGainPopup>
{
    [SerializeField]
    UILabel lb_contents;
    public GameObject Contents;
    [SerializeField]
    BoxCollider lbcollider;

    /// <summary>
    /// Does nothing when g is null.
    /// </summary>
    public IEnumerator GainAndOpen(ResourceGain g, string additional_message, bool open_after = true)
    {
        if (g == null)
            yield break;


        CoroutineClass progressing = null;

        // When the bundle has gacha goods, the work runs inside an ActionValidation request and
        // its Waiter is awaited. Otherwise it runs as a plain coroutine.
        if (g.HasGacha())
            progressing = new Request.ToGameServer.ActionValidation(_GainAndOpen(g, open_after, additional_message)).Waiter;
        else
            progressing = _GainAndOpen(g, open_after, additional_message).VPlay();

		yield return progressing;
	}

    public void Open(GainResult r, string additional_message)
    {
        Open(r.contents_message, additional_message);
    }

    IEnumerator _GainAndOpen(ResourceGain g, bool open_after, string additional_message)
    {
        var r = Gain(g);
        // Because Gain refills this list with every cat it gained, gacha and direct alike, each
        // one gets an animation.
        yield return PlayGacha(r.GachaResultItems).VPlay();

        // This is only set when the bundle had gacha goods.
        if (r.MyActionConfirm != null)
            yield return r.MyActionConfirm.Waiter;

        if (open_after)
            Open(r.contents_message, additional_message);
    }

    public GainResult Gain(ResourceGain g)
	{
		GainResult gr = new GainResult();

		foreach (var r in g.resources)
		{
			// Only CatCoin and Fish are credited here. Other resource types are left out of the
			// balance but still listed in the message.
			switch (r.Key)
			{
				case ResourceType.CatCoin:
				case ResourceType.Fish:
					StatusHolder<SaveData>.Instance.AddMoney(r.Key, r.Value);
					break;
			}
		}
        var totals = new List<CatInfo>();

        foreach (var go in g.goods)
        {
			switch (go.Key)
			{
					case StoreGoodsType.CatCoin:
					case StoreGoodsType.Fish:
						StatusHolder<SaveData>.Instance.AddMoney(GameSystem.Instance.StoreGoodsToResource(go.Key), go.Value);
						break;
					case StoreGoodsType.CatGacha:
						// Rolls go.Value times. Each roll saves on its own and stores a clone for
						// the result.
						for (int i = 0; i < go.Value; i++)
                        {
                            var cat = GameSystem.Instance.TryGachaCat_AndSaveAfter().Clone();
                            gr.GachaResultItems.Add(cat);
                            totals.Add(cat);
						}
						break;

			}
        }


        foreach (var id in g.itemdirect)
        {
			switch (id.Key)
			{
				case StoreGoodsType.ACat :
						foreach (int i in id.Value)
						{
							// Ids not found in RefTable are skipped. A repeated id is added again.
							if (RefTable.GetCat(i) != null)
							{
	                            var cat = GameSystem.Instance.AddCatLevel1ToSaveData(i).Clone();
	                            gr.ItemGainResults.Add(cat);
	                            totals.Add(cat);
							}
						}
						break;
			}
        }

        // Cats are ordered with VSort, keyed on level.
        totals.VSort(delegate(CatInfo v) { return v.level; });

		StringBuilder sb = new StringBuilder();
		foreach (var r in g.resources)
		{
			// Resources with a zero amount get no line.
			if (r.Value != 0)
				sb.AppendLine(string.Format("{0} : {1}", GameSystem.Instance.ResourceNameForCurrentLanguage(r.Key), r.Value));
		}


		foreach (var go in g.goods)
		{
			switch (go.Key)
			{
				// Cats are described one by one below instead of as a goods count.
				case StoreGoodsType.ACat:
				case StoreGoodsType.CatGacha :
				break;
				default :
				sb.AppendLine(string.Format("{0} : {1}", GameSystem.Instance.StoregoodsNameToStr(go.Key), go.Value));
				break;
			}
		}

        foreach(var cat in totals)
        {
            scField.Instance.GetOrCreateCat_OnlyFromSaveData(cat.RefID);

            // A level-1 cat is a first acquisition. Otherwise the line shows the step from level -
            // 1 to level, so a cat now at level 3 reads 2 to 3.
            if(cat.level == 1)
                sb.AppendLine("*" + "catNameAndLevelFirstGet".LocaleIt(cat.Data_Raw.CatNameForThisLanguage));
            else
                sb.AppendLine("*" + "catNameAndLevelIncrease".LocaleIt(cat.Data_Raw.CatNameForThisLanguage, cat.level - 1, cat.level));
        }

        // Everything is saved once after all grants and before the popup opens.
        StatusHolder<SaveData>.Instance.SaveAllDataNow();

        gr.contents_message = sb.ToString();


        if (g.HasGacha())
            gr.MyActionConfirm = new Request.ToGameServer.ActionConfirm();
        
        // The raw gacha list is replaced by the sorted totals, which also hold the directly
        // granted cats.
        gr.GachaResultItems.Clear();
        gr.GachaResultItems.AddRange(totals);


        return gr;
	}

    /// <summary>
    /// Reward bundle that Gain consumes. Its Add overloads merge repeated grants.
    /// </summary>
    public class ResourceGain
    {
        public Dictionary<ResourceType, int> resources = new Dictionary<ResourceType, int>();
        public Dictionary<StoreGoodsType, int> goods = new Dictionary<StoreGoodsType, int>();
        public Dictionary<StoreGoodsType, List<int>> itemdirect = new Dictionary<StoreGoodsType, List<int>>();
		public Dictionary<StoreGoodsType, List<int>> challangePackages = new Dictionary<StoreGoodsType, List<int>>();
		public Dictionary<StoreGoodsType, List<int>> memberships_30 = new Dictionary<StoreGoodsType, List<int>>();

        public bool HasGain()
        {
            foreach (var r in resources)
            {
                if (r.Value != 0)
                    return true;               
            }
            foreach (var r in goods)
            {
                if (r.Value != 0)
                    return true;
            }
            foreach (var r in itemdirect)
            {
                if (r.Value.Count >= 0)
                    return true;
            }
			foreach (var r in challangePackages)
			{
				if (r.Value.Count >= 0)
					return true;
			}
			foreach (var r in memberships_30)
			{
				if (r.Value.Count >= 0)
					return true;
			}

            return false;
        }

        public void Add(ResourceType rt, int value)
        {
            if (value != 0)
            {
				// Sums into any existing entry. Adding CatCoin 5 twice stores 10.
				resources.ReplaceAtSurpress(rt, resources.GetValue(rt, 0) + value);
            }
        }

        public void Add(StoreGoodsType gt, int value)
        {

			switch (gt)
			{
				// CatCoin goods go into resources under the matching resource type. Other nonzero
				// goods, Fish included, sum into goods.
				case StoreGoodsType.CatCoin:
					if (value != 0)
					{
		              	ResourceType rt = GameSystem.Instance.StoreGoodsToResource(gt);
		              	resources.ReplaceAtSurpress(rt, resources.GetValue(rt, 0) + value);	
					}
					break;
				// For ACat, value is a cat id rather than an amount. It is appended only if
				// RefTable knows it.
				case StoreGoodsType.ACat:
					if (RefTable.GetCat(value) != null)
					{
						this.itemdirect.GetOrCreate(gt, () =>
												{ return new List<int>(); }
						).Add(value);
					}
					break;

				default :
					if (value != 0)
						goods.ReplaceAtSurpress(gt, goods.GetValue(gt, 0) + value);	
					break;

			}
        }

        public bool HasGacha()
        {
            // A gacha key counts even if its amount is 0.
            return goods.Keys.ToList().FindAll(v => GameSystem.Instance.IsGacha(v)).Count > 0;
        }
	}

    public class GainResult
    {
        public string contents_message;
        public List<CatInfo> GachaResultItems = new List<CatInfo>();
        public List<CatInfo> ItemGainResults = new List<CatInfo>();
        public Request.ToGameServer.ActionConfirm MyActionConfirm = null;

        /// <summary>
        /// Finishes at once when there is nothing to confirm.
        /// </summary>
        IEnumerator _wait()
        {
            if (MyActionConfirm != null)
                yield return MyActionConfirm.Waiter;
        }

        public IEnumerator PlayGachaEffectCoroutine()
        {
            if (GachaResultItems.Count > 0)
                yield return scResourceGainPopup.PlayGacha(GachaResultItems).VPlay();
        }

        public CoroutineClass WaitActionConfirm()
        {
            return _wait().VPlay();
        }
    }

    /// <summary>
    /// Plays the animations one after another, each waiting for the last to finish.
    /// </summary>
    static IEnumerator PlayGacha(List<CatInfo> CreatedItems)
    {
        foreach (CatInfo cat in CreatedItems)
        {
            yield return GameSystem.Instance.GachaACat(cat).VPlay();
        }
    }


	public bool IsOpen{get{return Contents.activeSelf;}}



	public void Open(string text, string additional_message = "")
	{
        Contents.SetActive(true);

		// The extra message always comes first, followed by a newline, even when it is empty.
		string str = additional_message + "\n" + text;
        GetComponent<scResourceGainPopupScroller>().Reset(str);
	}
		
	public void Close()
	{
		Contents.SetActive(false);
	}


}
