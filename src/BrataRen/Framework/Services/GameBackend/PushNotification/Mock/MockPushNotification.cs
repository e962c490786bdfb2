/*
 * Registers nothing and answers every call at once with success and the fixed registration ID
 * below.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.PushNotification.Mock {
	public class MockPushNotification : IPushNotification {

		public const string RegistrationId = "MockRegistrationIdFromClient";

		public MockPushNotification() {}

		public void RegisterClient(string pushId, Action<string> onSuccess, Action<GameBackendServiceException> onError) {

			onSuccess(RegistrationId);

		}

	}
}
