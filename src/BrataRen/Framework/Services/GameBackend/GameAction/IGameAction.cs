using System;

namespace BrataRen.Framework.Services.GameBackend.GameAction
{
	/// <summary>
	/// Has the backend carry out a typed game action, such as a click or ad benefit.
	/// </summary>
	public interface IGameAction
	{
		void Do(GameActionRequest actionRequest, Action<GameActionResponse> onSuccess, Action<GameBackendServiceException> onError);
	}
}
