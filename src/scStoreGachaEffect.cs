/*
 * Plays the older gacha reveal. Public methods such as ShowBlue2, MagicCircle2On and
 * WhenFlashBagFull advance the scene, and destruction ends it. OnDestroy keeps the spawned
 * particles, stops the camera shake and, if a cat was set, posts a message with its name and
 * level.
 */
using UnityEngine;
using WELRIRIO;

public class scStoreGachaEffect : MonoBehaviour
{
	[SerializeField]
	GameObject MagicCircle;
	[SerializeField]
	GameObject MagicCircle2;
	[SerializeField]
	Transform ItemParent;
	[SerializeField]
	scParticleGenerator[] Panfare;
	
	CatInfo cat;

	[SerializeField]
	GameObject blue1;
	[SerializeField]
	GameObject blue2;

	void Awake ()
	{
		cat = null;
	}

	public void SetCat (CatInfo ci)
	{
		cat = ci;
		lb_Name.text = cat.Data_Raw.CatNameForThisLanguage;
		lb_detailedText.text = string.Empty;
		// Destroy takes effect at the end of the frame; OnDestroy then posts the gain message for
		// the cat just set.
		Destroy(gameObject);
	}

	public void MagicCircle2On ()
	{
		scSoundPlayer.Instance.PlayNear(HDModel.eSOUND.BossLilith_Slow);
		MagicCircle2.SetActiveSmart(true);
	}


	public void WhenFlashBagFull ()
	{
		blue1.SetActiveSmart(false);
		blue2.SetActiveSmart(false);
		if (cat != null) {
			var fieldItem = scPrefabs.CreateChild<scFieldItem>(ItemParent, scPrefabs.Instance.PrefabFieldItem);
			// The shown cat is a display copy, doubled in size, with every collider and any
			// free-move behaviour switched off.
			fieldItem.transform.localScale = Vector3.one * 2;
			fieldItem.Initialize(cat);
			var colliders = fieldItem.FindAllInHierarchyRecuvely<Collider>();
			colliders.VRunEach(v => v.enabled = false);
			fieldItem.GetComponent<scFieldItemFreeMove>().VRunIfNotNull(v=> v.enabled = false);
			fieldItem.transform.localPosition = Vector3.zero;
		}


		foreach (var v in MagicCircleParticleGenerators) {
			v.enabled = false;
		}
		
		foreach (var v in Panfare) {
			v.enabled = true;
		}

		scCameraShaker.Instance.ShakeVertical(0.005f, 0.5f, 0.1f);
		scSoundPlayer.Instance.PlayNear(HDModel.eSOUND.UI_GachaSuccess);
		if (loopgacha != null) {
			loopgacha.Stop();
		}
	}

	public void ShowBlue2 ()
	{
		blue2.SetActiveSmart(true);
		scCameraShaker.Instance.ShakeVertical(0.02f, 1f, 0.05f);
	}


	[SerializeField]
	Transform particleParents;

	[SerializeField]
	scParticleGenerator[] MagicCircleParticleGenerators;

	[SerializeField]
	UILabel lb_Name;
	[SerializeField]
	UILabel lb_detailedText;

	public void WhenClicked ()
	{
		Destroy(gameObject);
	}

	AudioSource loopgacha;

	void OnDestroy ()
	{
		if (loopgacha != null) {
			loopgacha.Stop();
		}
		// GetChild(0) is read again on each pass because moving a child out shrinks childCount.
		// Moving the particles under the effect panel keeps them from being destroyed with this
		// object.
		while (particleParents.childCount > 0) {
			particleParents.GetChild(0).parent = scSingleToneForMB<scEffectPanelFrontOfUI>.Instance.transform;
		}
		scCameraShaker.Instance.Stop();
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
