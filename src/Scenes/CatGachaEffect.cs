// The gacha effect prefab (scStoreGachaEffect, scPrefabs.PrefabEffectGacha) that GameSystem.GachaACat shows for a
// cat gained by adoption or gacha: the cat's name; it ends at once and then tells what was gained.
using UnityEngine;
using static SceneKit;

public static class CatGachaEffect
{
	static scStoreGachaEffect prefab;

	// The asset, built once (EnginePlayer.ResetAll destroys it).
	public static scStoreGachaEffect Prefab()
	{
		if (prefab == null) {
			bool was = EnginePlayer.CreatingAssets;
			EnginePlayer.CreatingAssets = true;
			try {
				prefab = Make<scStoreGachaEffect>("GachaEffect", null);
				Set(prefab, "lb_Name", Label("GachaCatName", prefab));
				Set(prefab, "lb_detailedText", Label("GachaDetail", prefab, "", 0f, -60f));
				Set(prefab, "particleParents", Obj("GachaParticles", prefab).transform);
			}
			finally {
				EnginePlayer.CreatingAssets = was;
			}
		}
		return prefab;
	}
}
