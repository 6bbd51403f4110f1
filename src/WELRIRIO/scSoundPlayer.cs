using HDModel;
using UnityEngine;

namespace WELRIRIO
{
	// Plays sound effects (nothing is audible here: it remembers what was played) and switches
	// music and effects on and off through HDSound.
	public class scSoundPlayer : scAutoSingleton<scSoundPlayer>
	{
		protected override bool KeepAcrossScenes
		{
			get { return true; }
		}

		// the last sound played, and how many were played
		public eSOUND LastSound { get; private set; }
		public int PlayCount { get; private set; }

		// a muted effect is not played
		public void PlayNear(eSOUND sound)
		{
			if (!HDSound.Instance.UseSound)
				return;
			LastSound = sound;
			PlayCount++;
		}

		public static void MuteSFX(bool mute, bool save)
		{
			if (save)
			{
				StatusHolder<SaveData>.Instance.SettingSFXOff = mute;
				StatusHolder<SaveData>.Instance.SaveAllDataNow();
			}
			HDSound.Instance.SetUseSound(!mute);
		}

		public static void MuteBGM(bool mute, bool save)
		{
			if (save)
			{
				StatusHolder<SaveData>.Instance.SettingMusicOff = mute;
				StatusHolder<SaveData>.Instance.SaveAllDataNow();
			}
			HDSound.Instance.SetUseBGM(!mute);
		}
	}
}
