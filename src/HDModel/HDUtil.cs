using System;
using System.Text;
using UnityEngine;

namespace HDModel
{
	public static class HDUtil
	{
		/// The client code sent with requests: URL-safe base64 (no padding) of the app name and version.
		public static string GetCode_Encoded()
		{
			string code = WELRIRIO.Defines.AppName + ":" + WELRIRIO.Defines.AppVersion;
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(code)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}
	}

	public static class TrySafe
	{
		/// Runs the action; an exception is logged and swallowed.
		public static void Try(Action action)
		{
			try
			{
				if (action != null)
					action();
			}
			catch (Exception ex)
			{
				Debug.LogWarning("TrySafe: " + ex);
			}
		}
	}
}
