namespace BrataRen.Framework.Services.GameBackend.PushNotification
{
	using String = System.String;

	public static class PushNotificationFactory
	{
		/// <summary>
		/// Gets the push notification adapter.
		/// </summary>
		/// <returns>The push notification adapter.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static IPushNotification GetPushNotificationAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparks.GameSparksPushNotification();
			}

			GameBackendService.LogMock ("[PushNotificationFactory] Using the mock adapter for push notifications.");
			return new Mock.MockPushNotification();
		}
	}
}
