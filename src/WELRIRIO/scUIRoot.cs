using UnityEngine;

namespace WELRIRIO
{
	// The UI root's size in its local units: ManualHeight tall, as wide as the screen's aspect makes it.
	public class scUIRoot : MonoBehaviour
	{
		static scUIRoot instance;

		public static scUIRoot Instance
		{
			get
			{
				if (instance == null)
					instance = new GameObject("scUIRoot").AddComponent<scUIRoot>();
				return instance;
			}
		}

		public int ManualHeight = 1280;

		void Awake()
		{
			if (instance == null)
				instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		public float HeightInLocal
		{
			get { return ManualHeight; }
		}

		public float WidthInLocal
		{
			get
			{
				float h = Screen.height > 0 ? Screen.height : 1;
				return ManualHeight * Screen.width / h;
			}
		}
	}
}
