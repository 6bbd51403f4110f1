using UnityEngine;

namespace WELRIRIO
{
	// A component with one instance: Instance creates it on its own GameObject (named after the class)
	// on first use; one placed in a scene takes the place in its Awake. A subclass that returns true
	// from KeepAcrossScenes has the created object kept across scene loads (DontDestroyOnLoad).
	// Subclasses with their own Awake/OnDestroy call base.Awake()/base.OnDestroy().
	public class scAutoSingleton<T> : MonoBehaviour where T : scAutoSingleton<T>
	{
		static T instance;

		public static bool HasInstance
		{
			get { return instance != null; }
		}

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
					if (instance.KeepAcrossScenes)
						DontDestroyOnLoad(go);
				}
				return instance;
			}
		}

		protected virtual bool KeepAcrossScenes
		{
			get { return false; }
		}

		protected virtual void Awake()
		{
			if (instance == null)
				instance = (T)this;
		}

		protected virtual void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}
	}
}
