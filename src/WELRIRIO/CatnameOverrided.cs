/*
 * Stores player-chosen cat names keyed by cat RefID and falls back to the localized entry when no
 * override exists. The dictionary is saved as a JSON object whose keys are the ids as text.
 */
namespace WELRIRIO {


	/// <summary>
	/// 고양이 이름 덧씌우기 저장파일
	/// </summary>
	public class CatnameOverrided : Save_SerializeObject
	{
		private System.Collections.Generic.Dictionary<int, string> OverridedNames = new System.Collections.Generic.Dictionary<int, string>();

		public
		CatnameOverrided()
		{

		}

		public int Count { get { return OverridedNames.Count; } }

		public string GetNameCurrentLanguage(int CatRefID)
		{
			//로컬처리된 이름 반환
			string customname = string.Empty;
			if (OverridedNames.TryGetValue(CatRefID, out customname))
			{
				return customname;
			}
			// For example, id 7 with no override is looked up as "catName7".
			return LocalTableExtensionMethods.LocaleIt("catName" + CatRefID);
		}

		public void SetName(int CatRefId, string catname)
		{
			OverridedNames.ReplaceAtSurpress(CatRefId, catname);
		}

		public bool IsOverrided(int CatRefId)
		{
			return OverridedNames.ContainsKey(CatRefId);
		}

		public void RemoveName(int CatRefID)
		{
            OverridedNames.Remove(CatRefID);
		}

		public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
		{
			// Cleared before parsing; if two keys convert to the same int, Add throws, the map is
			// cleared again and the load returns false.
			OverridedNames.Clear();
			try
			{
				var dic = ANMiniJSON.Json.Deserialize(o.ToString()) as System.Collections.Generic.Dictionary<string, object>;

				foreach (var one in dic)
				{
					OverridedNames.Add(one.Key.ToInt(0), one.Value.ToString());
				}
			}
			catch (System.Exception ex) { OverridedNames.Clear(); return false; }
			return true;
		}

		public override string Serialize()
		{
			return ANMiniJSON.Json.Serialize(OverridedNames);
		}
	}
}
