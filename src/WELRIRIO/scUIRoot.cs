using UnityEngine;

namespace WELRIRIO
{
	// The UI root's size in its local units: ManualHeight tall, as wide as the screen's aspect makes it.
	public class scUIRoot : scAutoSingleton<scUIRoot>
	{
		public int ManualHeight = 1280;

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
