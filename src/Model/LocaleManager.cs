/*
 * Tracks the game's current language, resolving it lazily from saved player preferences or else
 * from the device language. One method changes it, saves the choice and refreshes fonts and
 * translated text.
 */
using UnityEngine;

namespace Model
{
    public class LocaleManager
    {
        static private SupportedLanguages systemLocaleToLanguage
        {
            get
            {
                return SystemToSupported(Application.systemLanguage);
            }
        }

        /// <summary>
        /// Any language not listed here falls back to English.
        /// </summary>
        public static SupportedLanguages SystemToSupported(SystemLanguage sl)
        {
            switch (sl)
            {
                case SystemLanguage.English:
                    return SupportedLanguages.English;
                case SystemLanguage.Korean:
                    return SupportedLanguages.Korean;
                case SystemLanguage.Japanese:
                    return SupportedLanguages.Japanese;
                case SystemLanguage.ChineseSimplified:
                    return SupportedLanguages.CN_Simplified;
                case SystemLanguage.ChineseTraditional:
                    return SupportedLanguages.CN_Traditional;
                default:
                    return SupportedLanguages.English;
            }
        }

        /// <summary>
        /// NumberOfLanguages marks "not yet resolved"; the first read of CurrentLanguage replaces
        /// it.
        /// </summary>
        static private SupportedLanguages currLanguage = SupportedLanguages.NumberOfLanguages;

        static public SupportedLanguages CurrentLanguage
        {
            get
            {
                if (currLanguage == SupportedLanguages.NumberOfLanguages)
                {
                    if (PlayerPrefs.HasKey("CurrentLanguage"))
                    {
                        // Reads the key ChangeLanguage writes, so a chosen language persists
                        // across sessions.
                        currLanguage = (SupportedLanguages)PlayerPrefs.GetInt("CurrentLanguage");
                    }
                    else
                    {
                        // On first run the marker always differs from the target, so this saves
                        // the choice and refreshes fonts and text.
                        ChangeLanguage(systemLocaleToLanguage);
                    }
                }
                return currLanguage;
            }
        }

       static public void ChangeLanguage(SupportedLanguages to)
        {
            // Re-selecting the current language skips the save and the refresh.
            if (currLanguage != to)
            {
                currLanguage = to;
                PlayerPrefs.SetInt("CurrentLanguage", (int)to);
                DynamicFontHelper.ChangeFont();
                HDModel.NonMonoSingleton<TextManager>.Instance.UpdateAllTranslators();
            }
        }
    }
}
