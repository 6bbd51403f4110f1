using WELRIRIO;

namespace Model
{
	/// Chooses the dynamic font for the current language. The engine's UILabel has no font,
	/// so the choice is only kept in CurrentFont.
	public static class DynamicFontHelper
	{
		public static string CurrentFont = Defines.MainFont;

		public static void ChangeFont()
		{
			switch (LocaleManager.CurrentLanguage)
			{
				case SupportedLanguages.Japanese:
				case SupportedLanguages.CN_Simplified:
				case SupportedLanguages.CN_Traditional:
					CurrentFont = Defines.NotoSansFont;
					break;
				default:
					CurrentFont = Defines.MainFont;
					break;
			}
		}
	}
}
