/*
 * Both common backend calls return at once without doing any work, so neither onSuccess nor
 * onError is ever invoked and the caller gets no reply.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

namespace BrataRen.Framework.Services.GameBackend.Common {

	public class CommonBackendSubServiceMockImpl : ICommonBackendSubService {

		public CommonBackendSubServiceMockImpl() {}

		public void GetCurrentServerUTC(string _callbackPayload, Action<string, double?, double?> onSuccess, Action<GameBackendServiceException> onError) {
		}

		public void GetApplicationSettings(string i_applicationID, Action<RemoteAppSettings> onSuccess, Action<GameBackendServiceException> onError) {
		}
	}
}
