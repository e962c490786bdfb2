/*
 * Builds the social manager for a social network name and a backend adapter name. Only "facebook"
 * is handled. With "Gamesparks" it wraps a GameSparks Facebook adapter in a SocialManager, which
 * needs IFacebook already registered; any other adapter name falls back to the mock adapter.
 */
namespace BrataRen.Framework.Services.GameBackend.Social
{
	using String = System.String;


	using GameSparksFacebookAdapter = GameBackend.Social.Adapter.Facebook.GameSparks.GameSparksFacebookAdapter;
	using IFacebook = SocialNetwork.Facebook.IFacebook;
	using MockFacebookAdapter = GameBackend.Social.Adapter.Facebook.Mock.MockFacebookAdapter;

	public static class SocialManagerFactory
	{
		/// <summary>
		/// Gets the social manager adapter.
		/// </summary>
		/// <returns>The social manager adapter.</returns>
		/// <param name="socialType">Social type. Only "facebook" is supported.</param>
		/// <param name="adapterType">Adapter type.</param>
		public static ISocial GetSocialManager(string socialType, string adapterType = null)
		{
			// String == compares content, so only the exact lowercase "facebook" matches. A null
			// or different name logs and returns null.
			if("facebook" == socialType)
			{
				if("Gamesparks".Equals(adapterType))
				{
					// Returns null rather than building an adapter around a missing Facebook
					// service, so callers must handle a null ISocial.
					if (!ServiceLocator.Instance.HasService<IFacebook>())
					{
						GameBackendService.Log ("Facebook services required for Social integrations. Please initialize Facebook first.");
						return null;
					}
					
					return new SocialManager(new GameSparksFacebookAdapter(ServiceLocator.Instance.GetService<IFacebook>()));
				}
				
				GameBackendService.LogMock ("[SocialManagerFactory] Using the mock adapter for the Facebook social adapter.");
				return new MockFacebookAdapter();
			}
			
			GameBackendService.Log ("Social network type " + socialType + " is not supported!");
			return null;
		}
	}
}
