using System.Collections.Generic;
using HDModel;
using UnityEngine;

namespace WELRIRIO
{
	/// What the client learned at sign-in, and a few startup switches.
	public class LoginCache : SingleTone<LoginCache>
	{
		private const string CloudTokenKey = "CloudToken";

		/// Server time; null until the first successful ToGameServer.Sign.
		public NetworkTime TimeFromLogin;
		public string GCMToken = string.Empty;

		/// Rankers' stats (ToGameServer.RankerDetail), keyed by uid.
		public readonly Dictionary<int, Dictionary<string, object>> DetailRankings = new Dictionary<int, Dictionary<string, object>>();

		public void AddDetailRankingJSON(int uid, Dictionary<string, object> info)
		{
			DetailRankings[uid] = info;
		}

		public static string UserNickname = RefTable.StubValues.TempNickName;
		public static int UID = -1;
		public static bool IsLoginSucceeded;
		public static bool EffectOff;

		/// The cloud token from the game server, kept in PlayerPrefs.
		public static string CloudToken
		{
			get { return PlayerPrefs.HasKey(CloudTokenKey) ? PlayerPrefs.GetString(CloudTokenKey) : string.Empty; }
			set { PlayerPrefs.SetString(CloudTokenKey, value ?? string.Empty); }
		}

		/// Music off at startup (mirrors SaveData.SettingMusicOff).
		public static bool BGM_Mute
		{
			get { return StatusHolder<SaveData>.Instance.SettingMusicOff; }
			set { StatusHolder<SaveData>.Instance.SettingMusicOff = value; }
		}

		/// Sound effects off at startup (mirrors SaveData.SettingSFXOff).
		public static bool SFX_Mute
		{
			get { return StatusHolder<SaveData>.Instance.SettingSFXOff; }
			set { StatusHolder<SaveData>.Instance.SettingSFXOff = value; }
		}
	}
}
