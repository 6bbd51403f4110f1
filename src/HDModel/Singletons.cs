using UnityEngine;

namespace HDModel
{
	/// Holds the one live instance of a status object (e.g. the save). DataManager sets the loaded one.
	public class StatusHolder<T> where T : class, new()
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
					_instance = new T();
				return _instance;
			}
		}

		public static bool HasInstance
		{
			get { return _instance != null; }
		}

		/// Makes a loaded object the live instance.
		public static void SetInstance(T value)
		{
			_instance = value;
		}

		/// Discards the live instance: the next load or access makes a fresh one.
		public static void RemoveInstance()
		{
			_instance = null;
		}
	}

	/// Plain lazy singleton.
	public class NonMonoSingleton<T> where T : class, new()
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
					_instance = new T();
				return _instance;
			}
		}
	}

	/// Component singleton: a component registers itself in Awake under T (also when it is a subclass of T).
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null && !typeof(T).IsAbstract)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					T created = go.AddComponent<T>();
					if (_instance == null)
						_instance = created;
				}
				return _instance;
			}
		}

		public static bool HasInstance
		{
			get { return _instance != null; }
		}

		protected virtual void Awake()
		{
			_instance = this as T;
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(_instance, this))
				_instance = null;
		}
	}
}
