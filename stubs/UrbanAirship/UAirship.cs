// Stand-in for the Urban Airship Unity plugin (UAirship, PushMessage), written from the game's calls.
// It keeps what it is told (notifications switch, tags); a push is raised by the host with UAirship.SimulateDeepLink.
using System.Collections.Generic;
using UnityEngine;

namespace UrbanAirship
{
	public delegate void PushReceivedEventHandler(PushMessage message);
	public delegate void ChannelUpdateEventHandler(string channelId);

	public class PushMessage
	{
		public string Alert { get; private set; }

		public PushMessage(string alert)
		{
			Alert = alert;
		}
	}

	public class UAirship
	{
		private static UAirship shared = new UAirship();

		public static UAirship Shared { get { return shared; } }

		public event PushReceivedEventHandler OnPushReceived;
		public event ChannelUpdateEventHandler OnChannelUpdated;

		public bool UserNotificationsEnabled { get; set; }
		public List<string> Tags = new List<string>();

		private string deepLink;

		public void AddTag(string tag)
		{
			if (!Tags.Contains(tag))
				Tags.Add(tag);
		}

		public string GetDeepLink(bool clear)
		{
			string link = deepLink;
			if (clear)
				deepLink = null;
			return link;
		}

		// Host call (not Urban Airship's): a push with that deep link arrives and the user opens it.
		// The push is delivered (OnPushReceived, if notifications are on), and the app goes to the background
		// and comes back (OnApplicationPause(true) then (false) on every active object), as on a device.
		public static void SimulateDeepLink(string link)
		{
			shared.deepLink = link;
			if (shared.UserNotificationsEnabled && shared.OnPushReceived != null)
				shared.OnPushReceived(new PushMessage(link));
			foreach (GameObject root in Engine.RootObjects())
			{
				if (root != null && root.activeInHierarchy)
					root.BroadcastMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
			}
			foreach (GameObject root in Engine.RootObjects())
			{
				if (root != null && root.activeInHierarchy)
					root.BroadcastMessage("OnApplicationPause", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
