using System;
using UnityEngine;

namespace WELRIRIO
{
	/// Server time: the server's instant (Unix seconds) plus the real time elapsed since it was received.
	public class NetworkTime
	{
		private DateTime serverUtc;
		private float receivedAt;

		public NetworkTime(long serverTime)
		{
			Reset(serverTime);
		}

		public void Reset(long serverTime)
		{
			serverUtc = DateTimeOffset.FromUnixTimeSeconds(serverTime).UtcDateTime;
			receivedAt = Time.realtimeSinceStartup;
		}

		public DateTime CurrentUTC
		{
			get
			{
				float now = Time.realtimeSinceStartup;
				if (now < receivedAt)   // the clock was restarted (engine reset): count from here
					receivedAt = now;
				return serverUtc + TimeSpan.FromSeconds(now - receivedAt);
			}
		}
	}
}
