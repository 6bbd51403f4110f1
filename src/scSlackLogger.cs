using System;
using System.Collections.Generic;
using UnityEngine;

// Posts short reports to the maker's Slack channel. Lives on its own DontDestroyOnLoad object,
// created on first use of Instance.
public class scSlackLogger : WELRIRIO.scAutoSingleton<scSlackLogger>
{
	const string FallbackAppName = "CatHome2048";

	protected override bool KeepAcrossScenes
	{
		get { return true; }
	}

	// only makes sure the logger exists
	public void nop()
	{
	}

	public void Send(string message)
	{
		try
		{
			string app = HDModel.MonoSingleton<HDModel.DirectorBase>.HasInstance
				? HDModel.MonoSingleton<HDModel.DirectorBase>.Instance.AppName
				: null;
			if (string.IsNullOrEmpty(app))
				app = FallbackAppName;
			string payload = new HDModel.Slack().MakeData_New(app, message, new Dictionary<string, string>());
			HDModel.Slack.SendWithPushData(payload);   // asynchronous; nobody waits for the answer
		}
		catch (Exception e)
		{
			Debug.LogWarning("scSlackLogger.Send failed: " + e.Message);
		}
	}
}
