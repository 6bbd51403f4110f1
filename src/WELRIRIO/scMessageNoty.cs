using System;
using UnityEngine;

namespace WELRIRIO
{
	// The toast message. MessageStart shows the text (and prints "[Message] text" for the console host):
	// it types on at `speed` seconds per character, then holds for `messageTime` seconds.
	public class scMessageNoty : scSingleToneForMB<scMessageNoty>
	{
		public UILabel Label;  // optional: shows the text when set

		// the message being shown (or last shown)
		public string Message { get; private set; }
		public bool IsShowing { get; private set; }

		float showLeft;

		public void MessageStart(string message, float messageTime = 0.35f, float speed = 0.03f)
		{
			Message = message ?? string.Empty;
			Console.WriteLine("[Message] " + Message);
			showLeft = Message.Length * speed + messageTime;
			IsShowing = true;
			if (Label != null)
			{
				Label.text = Message;
				Label.gameObject.SetActive(true);
			}
		}

		void Update()
		{
			if (!IsShowing)
				return;
			showLeft -= Time.deltaTime;
			if (showLeft > 0f)
				return;
			IsShowing = false;
			if (Label != null)
				Label.gameObject.SetActive(false);
		}
	}
}
