using System.IO;
using UnityEngine;

namespace HDModel
{
	public enum CloudSaveResult
	{
		LoadSuccess,
		LoadFailed,
		NotCompatible,
		LessPlayTime,
		TokenMissMatch,
	}

	/// Loads the tables and the save; WELRIRIO.DataManager implements the save format.
	public abstract class DataManagerBase : MonoBehaviour
	{
		private static DataManagerBase _instance;

		/// The live data manager, null when none exists.
		public static DataManagerBase Instance
		{
			get { return _instance; }
		}

		public bool IsLoadCompleted { get; protected set; }
		public bool SaveDataLoaded { get; protected set; }
		public bool IsApplyingCloudLoad { get; set; }

		protected virtual void Awake()
		{
			_instance = this;
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(_instance, this))
				_instance = null;
		}

		/// Applies a downloaded save (bytes written by SaveData).
		public abstract void LoadResult(CloudSaveResult result, byte[] data);

		/// Writes the whole save to the stream.
		public abstract void SaveData(Stream stream, int version);

		public abstract int Version();

		/// The save as text (for bug reports).
		public abstract string GetSavedData();
	}
}
