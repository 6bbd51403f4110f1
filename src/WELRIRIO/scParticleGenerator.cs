using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	// Emits up to ParticleGenerateMaxCount copies of GeneratingPrefab (or of a random one of
	// GeneratingPrefabOthers when it is null) beside itself, one every GenerateTerm seconds while
	// enabled; a particle with a scVelocity gets a random outward velocity. When done it destroys
	// itself if DestroyWhenDone. Nothing is emitted while LoginCache.EffectOff.
	public class scParticleGenerator : MonoBehaviour
	{
		public int ParticleGenerateMaxCount = 10;
		public GameObject GeneratingPrefab;
		public List<GameObject> GeneratingPrefabOthers = new List<GameObject>();
		public float GenerateTerm = 0.02f;
		public float MinSpeed = 300f;
		public float MaxSpeed = 600f;
		public bool DestroyWhenDone = true;

		int generated;
		float wait;

		void Update()
		{
			if (generated >= ParticleGenerateMaxCount || LoginCache.EffectOff)
			{
				if (DestroyWhenDone)
					Destroy(gameObject);
				return;
			}
			wait -= Time.deltaTime;
			if (wait > 0f)
				return;
			wait = GenerateTerm;
			Emit();
		}

		void Emit()
		{
			generated++;
			GameObject prefab = GeneratingPrefab;
			if (prefab == null && GeneratingPrefabOthers.Count > 0)
			{
				int i = (int)(Random.value * GeneratingPrefabOthers.Count);
				prefab = GeneratingPrefabOthers[i < GeneratingPrefabOthers.Count ? i : GeneratingPrefabOthers.Count - 1];
			}
			if (prefab == null)
				return;

			GameObject p = Instantiate(prefab, transform.parent);
			p.transform.position = transform.position;
			var v = p.GetComponent<scVelocity>();
			if (v != null)
			{
				double a = Random.value * 2.0 * System.Math.PI;
				float s = MinSpeed + (MaxSpeed - MinSpeed) * Random.value;
				v.velocity = new Vector3((float)System.Math.Cos(a) * s, (float)System.Math.Sin(a) * s, 0f);
			}
		}
	}
}
