namespace BrataRen.Framework.Services.GameBackend.Authentication
{
	using Framework.Context;
	using Framework.Services.GameBackend.Authentication.GameSparks;

	using String = System.String;
	
	public static class AuthenticationFactory
	{
		/// <summary>
		/// Gets the authentication adapter.
		/// </summary>
		/// <returns>The authentication adapter.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static IAuthentication GetAuthenticationAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparksAuthentication();
			}
			
			GameBackendService.LogMock ("[AuthenticationFactory] Using the mock adapter for authentication.");
			return new Mock.MockAuthentication();
		}
	}
}
