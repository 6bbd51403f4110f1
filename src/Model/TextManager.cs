using System;
using System.Collections;
using UnityEngine;
using WELRIRIO;

namespace Model
{
	/// Keeps the Scripts table available and relabels the UI after a language change.
	public class TextManager
	{
		private bool scriptLoaded;

		/// Loads the Scripts table now, so LocaleTable can be built before DataManager has loaded every table.
		public void LoadScript()
		{
			if (scriptLoaded)
				return;
			RefTable.ScriptsModel model = RefTable.ScriptsModel.Instance;
			if (run(model.loadDataFile()) && run(model.parseData()))
				scriptLoaded = true;
		}

		private static bool run(IEnumerator e)
		{
			try
			{
				while (e != null && e.MoveNext())
				{
				}
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogWarning("TextManager: loading the Scripts table failed: " + ex);
				return false;
			}
		}

		/// Refreshes every localized label in the scene, inactive ones too.
		public void UpdateAllTranslators()
		{
			foreach (scLocaleObjectForUILabel label in UnityEngine.Object.FindObjectsOfType<scLocaleObjectForUILabel>(true))
			{
				if (label == null || string.IsNullOrEmpty(label.CurrentKey))
					continue;
				try
				{
					label.Refresh();
				}
				catch (Exception ex)
				{
					Debug.LogWarning("TextManager: relabel failed: " + ex.Message);
				}
			}
		}
	}
}
