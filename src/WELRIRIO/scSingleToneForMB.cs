using UnityEngine;

namespace WELRIRIO
{
	// Base of the scene singletons: the last awakened instance is Instance (duplicates are kept alive).
	public class scSingleToneForMB<T> : MonoBehaviour where T : scSingleToneForMB<T>
	{
		static T instance;

		public static T Instance
		{
			get { return instance != null ? instance : null; }
		}

		public static bool IsExistInstance
		{
			get { return instance != null; }
		}

		protected void Awake()
		{
			instance = (T)this;
		}

		protected void OnDestroy()
		{
			if (ReferenceEquals(instance, this))
				instance = null;
		}
	}
}
