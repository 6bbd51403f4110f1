// The gacha effect prefab (scStoreGachaEffect, scPrefabs.PrefabEffectGacha) that GameSystem.GachaACat shows for a
// cat gained by adoption or gacha: the cat's name; it ends at once and then tells what was gained.
using UnityEngine;
using static SceneKit;

public static class CatGachaEffect
{
	static scStoreGachaEffect prefab;

	public static scStoreGachaEffect Prefab()
	{
		return Asset(ref prefab, () => {
			var e = Make<scStoreGachaEffect>("GachaEffect", null);
			Set(e, "lb_Name", Label("GachaCatName", e));
			Set(e, "lb_detailedText", Label("GachaDetail", e, "", 0f, -60f));
			Set(e, "particleParents", Obj("GachaParticles", e).transform);
			return e;
		});
	}
}
