/*
 * One almanac slot showing a single cat. Initialize looks the RefID up in the saved cats, so a
 * slot can be collected (with a Spine render and level) or uncollected (a placeholder and the
 * "none" marker). ClearCat empties a slot that has no cat to show.
 */
using UnityEngine;
using HDModel;
using WELRIRIO;
using static WELRIRIO.RefTable;

public class scAlmanacSingleCat : MonoBehaviour
{
    [SerializeField] private scSpineRenderController sp;
    [SerializeField] private GameObject none;

    [SerializeField] private UILabel lbLevel;

    public GameObject Content;
    
    public CatInfo MyCatInfo;
    public bool IsCollected;
    
    public void WhenClicked()
    {
        // Uncollected cats still open the detail panel, using the placeholder CatInfo.
        scCatDetailInfo.Instance.Open(MyCatInfo);
        if (IsCollected)
        {
            // Selecting this instance first makes scField.GetOrCreateCat_OnlyFromSaveData click,
            // scroll to and spring onto the cat, because that method checks the selected instance
            // ID.
            StatusHolder<SaveData>.Instance.SelectedCatInstanceID = MyCatInfo.InstanceID;
            scField.Instance.GetOrCreateCat_OnlyFromSaveData(MyCatInfo.RefID);
        }
    }

    public void Initialize(int _RefID)
    {
        Content.SetActiveSmart(true);
        CatInfo info = StatusHolder<SaveData>.Instance.TotalCats.Find(v => v.RefID == _RefID);
        MyCatInfo = info;
        if (MyCatInfo == null)
        {
            // An unowned cat gets a placeholder CatInfo with -1 as its second argument, and the
            // slot is marked not collected.
            MyCatInfo = new CatInfo(_RefID, -1);
            IsCollected = false;
        }
        else
            IsCollected = true;
        


        sp.Clear();
        
        // Only owned cats get a Spine render; otherwise the "none" object stands in.
        if (info != null)
        {
         sp.Create(MyCatInfo.Data_Raw.prefabName, MyCatInfo.Data_Raw.prefabSkin, Defines.SpineAnimationName.Waiting, Defines.SpineSizeAlmanac, scSpineRenderStage.Pair.ScaleSync.X, true);
        }
        none.SetActiveSmart(info==null);

        if (IsCollected)
            lbLevel.text = "Lv." + MyCatInfo.level;
        else
            lbLevel.text = string.Empty;
    }
    
    public void ClearCat()
    {
        none.SetActiveSmart(true);
        sp.Clear();
        Content.SetActive(false);
        // A null MyCatInfo marks an empty slot; scAlmanacSingleItem counts such slots as complete
        // when it checks for a full collection.
        MyCatInfo = null;
        IsCollected = false;
        lbLevel.text = string.Empty;
    }
}
