/*
 * Answers every game action at once with success and an empty GSData response, whatever the
 * request holds.
 */
using System;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.GameAction.Mock {

	public class MockGameAction : IGameAction {

		public MockGameAction() {
		}

		public void Do(GameActionRequest actionRequest, Action<GameActionResponse> onSuccess, Action<GameBackendServiceException> onError) {
			onSuccess (new GameActionResponse(new GSData()));
		}

	}
}
