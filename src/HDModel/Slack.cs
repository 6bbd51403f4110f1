using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace HDModel
{
	/// Posts messages to a Slack incoming webhook.
	public class Slack
	{
		/// Where messages go (the host points it at the server stand-in).
		public static string WebhookURL = "https://hooks.slack.example/services/none";

		private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

		public Slack()
		{
		}

		public void AddParam(string key, string value)
		{
			parameters[key] = value;
		}

		/// Sends a player's report (voice of customer) with the added params and the save data.
		public WWW PushVOC(string text, string saveData)
		{
			string appName = MonoSingleton<DirectorBase>.HasInstance ? MonoSingleton<DirectorBase>.Instance.AppName : "CatHome2048";
			var payload = new Dictionary<string, object>();
			payload.Add("text", makeText(appName, "[VOC] " + text, parameters));
			payload.Add("savedata", saveData ?? string.Empty);
			return SendWithPushData(ANMiniJSON.Json.Serialize(payload));
		}

		/// The JSON payload for one message.
		public string MakeData_New(string appName, string message, Dictionary<string, string> extra)
		{
			var payload = new Dictionary<string, object>();
			payload.Add("text", makeText(appName, message, extra));
			return ANMiniJSON.Json.Serialize(payload);
		}

		public static WWW SendWithPushData(string payload)
		{
			var headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			byte[] body = Encoding.UTF8.GetBytes(payload ?? "{}");
			return new WWW(WebhookURL, body, headers);
		}

		private static string makeText(string appName, string message, Dictionary<string, string> extra)
		{
			var sb = new StringBuilder();
			sb.Append('[').Append(appName).Append("] ").Append(message);
			if (extra != null)
			{
				foreach (var kv in extra)
					sb.Append('\n').Append(kv.Key).Append(": ").Append(kv.Value);
			}
			return sb.ToString();
		}
	}
}
