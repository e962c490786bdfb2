using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Social
{
	/// <summary>
	/// Social features of the backend beyond the adapter's: app invites.
	/// </summary>
	public interface ISocial
	{
		void AppInvite(Dictionary<string, object> options = null, Action<string[]> onSuccess = null, Action<GameBackendServiceException> onError = null);
	}
}
