/*
 * Holds the prefab references a scene assigns in the inspector, and clones them on request.
 * Callers reach the component through scPrefabs.Instance (the last one awakened, via its base),
 * read a prefab field, either grouped or direct, and pass it to CreateChild or Create. Both
 * helpers are static and need no instance. CreateChild parents the copy and resets its local
 * transform. Create leaves the copy at the scene root with the prefab's own placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	// The scene's prefab references, and the helpers that instantiate them.
	public class scPrefabs : scSingleToneForMB<scPrefabs>
	{
		[Serializable]
		public class EffectPrefabs
		{
			public scHaveLifetime HomingLaserParticles;
			public scSkillHomingLaser SkillHomingLaser;
			public scHaveLifetime BlockCombined_StarParticles;
			public scMissionClearEffect missionClearEffect;
			public UISpriteAnimation BlockCombined;
		}

		[Serializable]
		public class ParticlePrefabs
		{
			public GameObject Catcoin_Fade;
			public GameObject Fish_Fade;
		}

		[Serializable]
		public class EpicToonPrefabs
		{
			public GameObject ConfettiShowerRainbow;
		}

		/// <summary>
		/// Each group starts as an empty instance, so code can read a group's fields, which are
		/// null until assigned, without first checking the group itself for null.
		/// </summary>
		public EffectPrefabs Effects = new EffectPrefabs();
		public ParticlePrefabs Particles = new ParticlePrefabs();
		public EpicToonPrefabs EpicToons = new EpicToonPrefabs();

		// indexed by (int)Defines.ResourceType
		public List<GameObject> PrefabParticleResource = new List<GameObject>();
		public scParticleGenerator PrefabResourceParticleGenerator;
		public scStoreGachaEffect PrefabEffectGacha;
		public scAlmanacSingleItem PrefabAlmanacSingleItem;
		public scBattleEffectResourceGain PrefabBattleResourceGain;
		public scDialog PrefabDialog;
		public scFieldItem PrefabFieldItem;
		public scFxFromEpicToonOutCam_Normal_FrontOfUI PrefabBattleFxEpicToon_Normal_FrontOfUI;
		public scSinglePuzzleItem PrefabPuzzleNode;
		public scScoreGainText PrefabScoreGainText;
		public scScoreGainTextForBoard PrefabScoreGainTextForBoard;
		public scRankingSingleItem PrefabRankingSingleItem;
		public scStoreSingleItem PrefabStoreSingleItem;
		public scUpgradeItem PrefabUpgradeSingleItem;

		// An instance of prefab under parent, with an identity local transform.
		public static T CreateChild<T>(Component parent, T prefab) where T : Component
		{
			// A null parent gives a null Transform, so Instantiate puts the copy at the scene
			// root, as Create does; a null prefab is not checked here.
			Transform p = parent != null ? parent.transform : null;
			T created = Instantiate(prefab, p);
			// Instantiate with a parent keeps the prefab's stored local values, and these three
			// lines replace them. A prefab saved at (0, 50, 0) with scale 2 starts at the parent's
			// origin, unscaled and unrotated.
			created.transform.localPosition = Vector3.zero;
			created.transform.localScale = Vector3.one;
			created.transform.localEulerAngles = Vector3.zero;
			return created;
		}

		// An instance of prefab at the scene root.
		public static T Create<T>(T prefab) where T : Component
		{
			return Instantiate(prefab);
		}
	}
}
