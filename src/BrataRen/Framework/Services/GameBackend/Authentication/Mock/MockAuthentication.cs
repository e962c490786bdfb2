/*
 * Authenticates without any backend: Authenticate only sets a flag and calls onSuccess at once,
 * IsPlayerActive always reports an active player with no reason, and neither method ever calls
 * onError.
 */
using System;



namespace BrataRen.Framework.Services.GameBackend.Authentication.Mock
{

	public class MockAuthentication : IAuthentication
	{

		#region Instance fields

		private bool _isAuthenticated;

		#endregion

		#region Constructors

		public MockAuthentication()
		{

		}
		#endregion



		#region IAuthentication

		public bool IsAuthenticated
		{

			get
			{

				return _isAuthenticated;

			}

		}


		public void Authenticate(Action onSuccess, Action<GameBackendServiceException> onError)
		{

			_isAuthenticated = true;

			onSuccess();

		}


		public void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError)
		{

			onSuccess(true, null);

		}

		#endregion

	}

}
