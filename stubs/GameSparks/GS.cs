// Stands in for the GameSparks SDK's core (namespace GameSparks.Core: GS, GSInstance, IGSPlatform) and its server
// messages (GameSparks.Api.Messages). A plain stand-in, not a rebuild of the game server: there is no server, so
// the core is never available and never authenticated, GameSparksAvailable is never raised, no message ever
// arrives, and every request answers through its callback with an error (see GSRequests.cs).
using System;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GS
	{
		private static readonly GSInstance s_instance = new GSInstance();

		public static string Version
		{
			get { return "stand-in (no game server)"; }
		}

		public static bool Available
		{
			get { return false; }
		}

		public static bool Authenticated
		{
			get { return false; }
		}

		/// <summary>
		/// Raised when the core becomes available or stops being so; with no server it never is.
		/// </summary>
		public static Action<bool> GameSparksAvailable { get; set; }

		public static GSInstance Instance
		{
			get { return s_instance; }
		}
	}

	public class GSInstance
	{
		private readonly IGSPlatform _platform = new DevicePlatform();

		public IGSPlatform GSPlatform
		{
			get { return _platform; }
		}

		private class DevicePlatform : IGSPlatform
		{
			public string DeviceId
			{
				get { return SystemInfo.deviceUniqueIdentifier; }
			}
		}
	}

	public interface IGSPlatform
	{
		string DeviceId { get; }
	}
}

namespace GameSparks.Api.Messages
{
	/// <summary>
	/// A message the server pushes to the game; with no server, Listener is never called.
	/// </summary>
	public class ScriptMessage
	{
		public static Action<ScriptMessage> Listener;
	}
}
