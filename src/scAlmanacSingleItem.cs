/*
 * Grid entry that acts either as a grade header line or as a row of cat slots. InitializeAsCat
 * fills its slots from consecutive RefIDs and adds a hidden companion item to the grid. It also
 * shows the full-collection buff state of the row. The object names encode grade and start RefID,
 * so in ordinal name order a header ":0..." comes before its grade's rows ":1...".
 */
using UnityEngine;
using System.Collections.Generic;
using HDModel;
using WELRIRIO;
using static WELRIRIO.RefTable;
using static WELRIRIO.Util;
using UnityObject = UnityEngine.Object;

public class scAlmanacSingleItem : MonoBehaviour
{
    public GameObject Content_Line;
    public GameObject Content_Cat;

    [SerializeField] private List<scAlmanacSingleCat> Cats;

    [SerializeField] private UILabel lb_line_text;

    [SerializeField] private UILabel lb_plusBuff;

    [SerializeField] private GameObject NonBuffBack;
    [SerializeField] private GameObject BuffBack;
	
	public void InitializeAsLine(int grade)
    {
        Content_Line.SetActiveSmart(true);
        Content_Cat.SetActiveSmart(false);

        lb_line_text.text = ("AlmanacGrade" + grade).LocaleIt();
        
        ClearCats();
        // Example: grade 3 gives "grade:003:00000000_0".
        name = "grade:" + grade.ToString("000") + ":00000000_0";
    }

    public void InitializeAsCat(int grade, int index_from)
    {
        // Example: grade 3 starting at RefID 101 gives "grade:003:10000101", which becomes
        // "grade:003:10000101_0" below.
        name = "grade:" + grade.ToString("000") + ":1" + index_from.ToString("0000000");

        Content_Line.SetActiveSmart(false);
        Content_Cat.SetActiveSmart(true);
        int indexcounter = index_from;

        for (int i = 0; i < Cats.Count; i++)
        {
            // Slots use consecutive RefIDs: from 101 they request 101, 102, 103 and so on, one per
            // slot.
            CatDataRow cdr = RefTable.GetCat(indexcounter++);
            // A missing row or a row from a different grade leaves the slot empty.
            if (cdr == null || cdr.Rating.Value != grade)
            {
                Cats[i].ClearCat();
            }
            else
            {
                Cats[i].Initialize(cdr.RefID.Value);
            }
        }

        // The companion is parented to the nearest UIGrid with both contents hidden, and its "_1"
        // suffix names it right after this row.
        scAlmanacSingleItem commonObject = scPrefabs.CreateChild<scAlmanacSingleItem>(this.GetNearestParent<UIGrid>(), scPrefabs.Instance.PrefabAlmanacSingleItem);
        commonObject.Content_Line.SetActiveSmart(false);
        commonObject.Content_Cat.SetActiveSmart(false);
        commonObject.name = name + "_1";
        name = name + "_0";

        // Empty slots count as complete. Example: 3 collected cats plus 2 cleared slots give 5,
        // which turns on the buff background and the green label.
        bool IsFullCollection = Cats.FindAll(v => v.MyCatInfo == null || v.IsCollected).Count >= 5;
        NonBuffBack.SetActiveSmart(!IsFullCollection);
        BuffBack.SetActiveSmart(IsFullCollection);
        lb_plusBuff.text = "AlmanacFullCollectionBuff".LocaleIt(RefTable.StubValues.CatLineFullCollectBuffAmount);
        lb_plusBuff.color = IsFullCollection ? Color.green : Color.gray;
    }

    public void ClearCats()
    {
        Cats.ForEach(v => v.ClearCat());
    }

    private void OnDisable()
    {
        // Disabling the row clears every slot, which also clears their Spine renders.
        ClearCats();
    }
}
