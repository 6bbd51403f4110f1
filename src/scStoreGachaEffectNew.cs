/*
 * Plays the newer gacha reveal. SetCat fills the labels and shows the tower for the cat's rating.
 * WhenOpenningFinished turns on the main view and starts main, keeping the coroutine in cc so
 * OnDestroy can stop it. main walks a display copy of the cat through CatPositions while the
 * towers and backgrounds zoom in and out. WhenClicked destroys the effect, which posts the gain
 * message for the cat.
 */
using UnityEngine;
using System.Collections;
using WELRIRIO;
using System.Collections.Generic;

public class scStoreGachaEffectNew : MonoBehaviour
{

	[SerializeField]
	GameObject gOpenning;
	[SerializeField]
	GameObject gMain;
	CoroutineClass cc;

	CatInfo cat;

	[SerializeField]
	UILabel lb_Name;
	[SerializeField]
	UILabel lb_detailedText;
	[SerializeField]
	Transform ItemParent;
	[SerializeField]
	List<GameObject> Towers;
	[SerializeField]
	Transform tTowerParent;
	[SerializeField]
	Transform tBackgroundFront;
	[SerializeField]
	Transform tBackgroundBack;


	public void WhenOpenningFinished ()
	{
		gMain.SetActiveSmart(true);
		cc = main().VPlay();
	}

	public void WhenTowerUp ()
	{



	}

	public void SetCat (CatInfo c)
	{
		cat = c;
		lb_Name.text = cat.Data_Raw.CatNameForThisLanguage;
		lb_detailedText.text = string.Empty;
	
		int tower_index = 0;
		// Ratings 0 and 1 share the first tower, 2 to 4 map to towers 1 to 3, and any other rating
		// keeps tower 0; only the tower at that index stays active.
		switch (c.Data_Raw.Rating.Value) {
			case 0:
				tower_index = 0;
				break;
			case 1:
				tower_index = 0;
				break;
			case 2:
				tower_index = 1;
				break;
			case 3:
				tower_index = 2;
				break;
			case 4:
				tower_index = 3;
				break;
		}
		Towers.VRunEachIndexed((i, v) => {
			v.SetActiveSmart(tower_index == i);
		});
	}

	[SerializeField]
	List<Transform> CatPositions;

	IEnumerator main ()
	{
		yield return CWait.ForSeconds(0.5f);
		scFieldItem ccat = null;
		if (cat != null) {
			var fieldItem = scPrefabs.CreateChild<scFieldItem>(ItemParent, scPrefabs.Instance.PrefabFieldItem);
			fieldItem.transform.localScale = Vector3.one;
			fieldItem.Initialize(cat);
			var colliders = fieldItem.FindAllInHierarchyRecuvely<Collider>();
			colliders.VRunEach(v => v.enabled = false);
			fieldItem.GetComponent<scFieldItemFreeMove>().VRunIfNotNull(v=> v.enabled = false);
			fieldItem.transform.localPosition = Vector3.zero;
			ccat = fieldItem;
		}
		// CatPositions needs at least five entries, used in order 0 to 4 for the start and each
		// leg.
		ccat.Put2DOnly(CatPositions[0]);
		var largettime = 0.3f;
		ccat.ChangeAnimationBasic(Defines.SpineAnimationName.Walking, true);
		ccat.Direction = Defines.CharacterDirection.ToLeft;
		// First leg, 0.3 s: the cat walks left to position 1 while the tower parent and both
		// backgrounds scale to double size.
		var mov = scMover.Instance.MoveToTarget(ccat.gameObject, CatPositions[1].gameObject, largettime, 2, true);
		var waitclasses = new List<CoroutineClass>();
		waitclasses.Add(
			Util.ScaleLocalTo(
				tTowerParent.gameObject,
				Vector3.one * 2,
				largettime,
				1,
				true
			).VPlay()
		);
		waitclasses.Add(
			Util.ScaleLocalTo(
				tBackgroundFront.gameObject,
				Vector3.one * 2,
				largettime,
				1,
				true
			).VPlay()
		);
		waitclasses.Add(
			Util.ScaleLocalTo(
				tBackgroundBack.gameObject,
				Vector3.one * 2,
				largettime,
				1,
				true
			).VPlay()
		);
		// The three scalings run together, so waiting on each in turn ends when the slowest one is
		// done.
		foreach (var v in waitclasses) {
			yield return v;
		}
		var smallertime = 0.3f;
		ccat.ChangeAnimationBasic(Defines.SpineAnimationName.Walking, true);
		ccat.Direction = Defines.CharacterDirection.ToRight;
		// The second leg walks right to position 2 while the scene scales back to normal. The
		// third leg walks left to position 3 and doubles the cat's own scale, and is waited on by
		// time instead of by its coroutine.
		mov = scMover.Instance.MoveToTarget(ccat.gameObject, CatPositions[2].gameObject, smallertime, 2, true);
		waitclasses.Clear();
		waitclasses.Add(
			Util.ScaleLocalTo(
				tTowerParent.gameObject,
				Vector3.one,
				smallertime,
				1,
				true
			).VPlay()
		);
		waitclasses.Add(
			Util.ScaleLocalTo(
				tBackgroundFront.gameObject,
				Vector3.one,
				smallertime,
				1,
				true
			).VPlay()
		);
		waitclasses.Add(
			Util.ScaleLocalTo(
				tBackgroundBack.gameObject,
				Vector3.one,
				smallertime,
				1,
				true
			).VPlay()
		);
		foreach (var v in waitclasses) {
			yield return v;
		}
		waitclasses.Clear();
		var centertime = 0.3f;
		ccat.ChangeAnimationBasic(Defines.SpineAnimationName.Walking, true);
		ccat.Direction = Defines.CharacterDirection.ToLeft;
		mov = scMover.Instance.MoveToTarget(ccat.gameObject, CatPositions[3].gameObject, centertime, 1, true);
		Util.ScaleLocalTo(
			ccat.gameObject,
			Vector3.one * 2,
			centertime,
			1,
			true
		).VPlay();
		yield return CWait.ForSeconds(
			centertime
		);
		var uptime = 0.3f;
		// Last, the cat switches to its waiting animation, rises to position 4 and plays its
		// attack animation once.
		ccat.ChangeAnimationBasic(Defines.SpineAnimationName.Waiting, true);
		mov = scMover.Instance.MoveToTarget(ccat.gameObject, CatPositions[4].gameObject, uptime, 1, true);
		yield return CWait.ForSeconds(
			uptime
		);
		ccat.ChangeAnimationOnce(Defines.SpineAnimationName.Attack, string.Empty);
	}


	public void WhenClicked ()
	{
		Destroy(gameObject);
	}

	
	void OnDestroy ()
	{
		cc.StopIfNotNull();
		if (cat != null) {
			scSingleToneForMB<WELRIRIO.scMessageNoty>.Instance.MessageStart(
				"GachaGainMessage".LocaleIt(
					cat.Data_Raw.CatNameForThisLanguage,
					cat.level
				),
				0.35f, 0.03f
			);
		}
	}
}
