using System;
using System.Globalization;

namespace HDModel
{
	/// The application's director: app name and the device's country. Registers as MonoSingleton<DirectorBase>.
	public class DirectorBase : MonoSingleton<DirectorBase>
	{
		private string cachedLocale;

		public virtual string AppName
		{
			get { return "CatHome2048"; }
		}

		/// Two-letter country code of the machine's culture, "" if unknown.
		public string locale()
		{
			if (!string.IsNullOrEmpty(cachedLocale))
				return cachedLocale;

			string code;
			try
			{
				code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			}
			catch (Exception)
			{
				return string.Empty;
			}
			if (!isCountryCode(code))
				return string.Empty;

			cachedLocale = code.ToUpperInvariant();
			return cachedLocale;
		}

		private static bool isCountryCode(string code)
		{
			// "IV" is the invariant culture's region, not a country.
			return code != null && code.Length == 2 && code != "IV"
				&& char.IsLetter(code[0]) && char.IsLetter(code[1]);
		}
	}
}
