// Stand-in for VoxelBusters Cross Platform Native Plugins 1.x (NPBinding, NPSettings, DebugPRO), written from the game's calls.
// No store and no game service exist here: billing answers unpaid, game services are not signed in.
// Answers come on the next frame, as the native side's would, through a hidden "NPBinding" object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class NPBinding : MonoBehaviour
	{
		private static NPBinding host;
		private static Billing billing = new Billing();
		private static GameServices gameServices = new GameServices();
		private List<Action> pending = new List<Action>();

		public static Billing Billing { get { return billing; } }
		public static GameServices GameServices { get { return gameServices; } }

		internal static void Later(Action answer)
		{
			if (host == null)
			{
				GameObject obj = new GameObject("NPBinding");
				host = obj.AddComponent<NPBinding>();
				DontDestroyOnLoad(obj);
			}
			host.pending.Add(answer);
		}

		void Update()
		{
			if (pending.Count == 0)
				return;
			List<Action> answers = new List<Action>(pending);
			pending.Clear();
			foreach (Action answer in answers)
				answer();
		}
	}

	public static class NPSettings
	{
		private static BillingSettings billingSettings = new BillingSettings();

		public static BillingSettings Billing { get { return billingSettings; } }
	}

	public class BillingSettings
	{
		// the store products, as NPSettings holds them (the scene / content sets them)
		public BillingProduct[] Products { get; set; } = new BillingProduct[0];
	}
}

namespace VoxelBusters.DebugPRO
{
	public enum eConsoleLogType { }
}
