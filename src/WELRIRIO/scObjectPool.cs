using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	// Reuses instances per prefab: DestroyPooled deactivates an instance and keeps it under the pool,
	// CreatedPooled hands out a kept one (or instantiates) under the given parent, active.
	// Objects that carry a scAbsObjectPoolIgnoreNotBake component are not kept: they are instantiated
	// and destroyed for real (their Start/OnDestroy do the setup and cleanup).
	// Created on first use in the current scene; the kept instances end with the scene.
	public class scObjectPool : scAutoSingleton<scObjectPool>
	{
		readonly Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>();
		readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
		readonly HashSet<GameObject> pooled = new HashSet<GameObject>();

		// true if o exists and is not sitting in the pool
		public static bool IsAlive(Object o)
		{
			if (o == null)
				return false;
			GameObject go = o as GameObject;
			if (ReferenceEquals(go, null))
			{
				var c = o as Component;
				if (ReferenceEquals(c, null))
					return true;
				go = c.gameObject;
			}
			if (!HasInstance)
				return true;
			return !Instance.pooled.Contains(go);
		}

		public T CreatedPooled<T>(GameObject parent, T prefab) where T : Component
		{
			return Create(parent != null ? parent.transform : null, prefab.gameObject).GetComponent<T>();
		}

		public T CreatedPooled<T>(Component parent, T prefab) where T : Component
		{
			return Create(parent != null ? parent.transform : null, prefab.gameObject).GetComponent<T>();
		}

		public GameObject CreatedPooled(GameObject parent, GameObject prefab)
		{
			return Create(parent != null ? parent.transform : null, prefab);
		}

		public GameObject CreatedPooled(Component parent, GameObject prefab)
		{
			return Create(parent != null ? parent.transform : null, prefab);
		}

		public void DestroyPooled<T>(T c) where T : Component
		{
			if (c == null)
				return;
			DestroyPooled(c.gameObject);
		}

		public void DestroyPooled(GameObject go)
		{
			if (go == null || pooled.Contains(go))
				return;
			GameObject prefab;
			if (!prefabOf.TryGetValue(go, out prefab) || go.GetComponent<scAbsObjectPoolIgnoreNotBake>() != null)
			{
				prefabOf.Remove(go);
				Destroy(go);
				return;
			}
			go.SetActive(false);
			go.transform.parent = transform;
			pooled.Add(go);
			List<GameObject> list;
			if (!free.TryGetValue(prefab, out list))
				free[prefab] = list = new List<GameObject>();
			list.Add(go);
		}

		GameObject Create(Transform parent, GameObject prefab)
		{
			GameObject go = null;
			List<GameObject> list;
			if (free.TryGetValue(prefab, out list))
			{
				while (list.Count > 0 && go == null)
				{
					var candidate = list[list.Count - 1];
					list.RemoveAt(list.Count - 1);
					pooled.Remove(candidate);
					if (candidate != null)
						go = candidate;
					else
						prefabOf.Remove(candidate);
				}
			}

			if (go == null)
			{
				go = Instantiate(prefab, parent);
				if (go.GetComponent<scAbsObjectPoolIgnoreNotBake>() == null)
					prefabOf[go] = prefab;
			}
			else
			{
				go.transform.SetParent(parent, false);
			}
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = prefab.transform.localScale;
			go.transform.localEulerAngles = prefab.transform.localEulerAngles;
			go.SetActive(true);
			return go;
		}
	}

	// Base of pooled-looking objects that the pool must not keep (see scObjectPool).
	public class scAbsObjectPoolIgnoreNotBake : MonoBehaviour
	{
	}
}
