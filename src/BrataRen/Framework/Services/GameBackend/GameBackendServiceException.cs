using System;

namespace BrataRen.Framework.Services.GameBackend
{
	/// <summary>
	/// A failure of the game backend. rawAsJSON holds the backend's error body when there was
	/// one, and is null for failures found on the client.
	/// </summary>
	public class GameBackendServiceException : Exception
	{
		public GameBackendServiceException(string message) : base(message)
		{
		}

		public GameBackendServiceException(string message, string rawAsJSON) : base(message)
		{
			this.rawAsJSON = rawAsJSON;
		}

		public string rawAsJSON { get; private set; }
	}
}
