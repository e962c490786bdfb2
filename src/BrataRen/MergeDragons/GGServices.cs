/*
 * Registers the game's services and starts them in a fixed order. Init first sets up the context
 * and the app with the A/B test callbacks. It then builds a map from interface type to
 * implementation, hands that map to ServiceLocator, and runs launch steps that reach services
 * through the getters. Each getter is a thin ServiceLocator lookup by interface type. A service
 * can only be found once it has been loaded under that exact type.
 */
using System.Collections.Generic;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.Framework.Services.User;
using BrataRen.Framework.PushNotification;

namespace BrataRen.MergeDragons
{
	public static class GGServices
	{
		/// <summary>
		/// The order matters. The context and app setup come first, then LoadServices, then the
		/// launch steps, because those steps fetch services through getters that only resolve after
		/// LoadServices has run.
		/// </summary>
		public static void Init()
		{
			ContextInitializer.Initialize();
			
			string clientName = "mergedragonsa";
			ABTestService.RegisterSuccessCallback onRegisterSuccess = OnABRegisterSuccess;
			ABTestService.RegisterErrorCallback onRegisterError = OnABRegisterFail;
			ABTestService.ExitTestCallback onExitTest = OnABExitTest;
			ABTestService.ABTestBootFlowCompletedCallback onABTestBootFlowCompleted = OnABTestBootFlowCompleted;

			GGApp.Init(new GGAppConfig(clientName, onRegisterSuccess, onRegisterError, onExitTest, onABTestBootFlowCompleted, null), null);

			DummyAndroidAdAdapter androidAdapter = new DummyAndroidAdAdapter();
			// Analytics is fetched before LoadServices, so the ad adapter gets whatever analytics
			// service the locator holds right after GGApp.Init.
			androidAdapter.RegisterProvider(ServiceLocator.Instance.GetService<IAnalyticsService>());
			// Each key must be the same interface type the matching getter asks for. A service
			// stored under a different key would not be found by GetService.
			Dictionary<System.Type, IService> services = new Dictionary<System.Type, IService>
			{
				{typeof(IFacebook), new FacebookAdapterService(new string[] { "public_profile", "user_friends" }, null)},
				{typeof(IAdvertising), androidAdapter},
				{typeof(IGameBackendService), new GameBackendService()},
				{typeof(IPushNotification), PushNotificationService.GetPlatformService()},
				{typeof(IStatsManager), new StatsManager()},       
			{typeof(IBundleManager), new BundleManager()},
			{typeof(ITimerManager), new TimerManager()},	
			};

			// Everything below depends on this call, since GetBundleManager and GetFacebookAdapter
			// look up entries from the map just loaded.
			ServiceLocator.Instance.LoadServices(services, null);

			// The launch step on the database runs before the persisted A/B config is read into
			// the context.
			GGCloudSaveFix.OnLaunch(GetDB());
			GGABTestUtils.ReadPersistedABTestConfigToContext();

			// Init bundle manager
			GetBundleManager().RefreshBundleData();
			// Init facebook adapter
			GetFacebookAdapter().Initialize();
			GGUtils.CreateFPSCounter();
		}

		/// <summary>
		/// The DB, user, analytics and A/B test getters ask for types not in the map above, so they
		/// return whatever the locator already holds.
		/// </summary>
		public static IPersistencyService GetDB()
		{
			return ServiceLocator.Instance.GetService<IPersistencyService>();
		}

		public static IUserService GetUserService()
		{
			return ServiceLocator.Instance.GetService<IUserService>();
		}

		public static IAnalyticsService GetAnalytics()
		{
			return ServiceLocator.Instance.GetService<IAnalyticsService>();
		}

		public static IFacebook GetFacebookAdapter()
		{
			return ServiceLocator.Instance.GetService<IFacebook>();
		}

		public static IPushNotification GetPushNotification()
		{
			return ServiceLocator.Instance.GetService<IPushNotification>();
		}

		public static IAdvertising GetAds()
		{
			return ServiceLocator.Instance.GetService<IAdvertising>();
		}

		public static IBundleManager GetBundleManager()
		{
			return ServiceLocator.Instance.GetService<IBundleManager>();
		}

		public static ITimerManager GetTimerManager()
		{
			return ServiceLocator.Instance.GetService<ITimerManager>();
		}

		public static IStatsManager GetStatsManager()
		{
			return ServiceLocator.Instance.GetService<IStatsManager>();
		}

		public static IGameBackendService GetGameBackendService()
		{
			return ServiceLocator.Instance.GetService<IGameBackendService>();
		}

		public static IABTestService GetABTestService()
		{
			return ServiceLocator.Instance.GetService<IABTestService>();
		}

		#region A/B Test callbacks
		/// <summary>
		/// Only a successful registration does work: it persists the new A/B config and loads it
		/// into the context. The error, exit and boot-flow callbacks below are empty.
		/// </summary>
		private static void OnABRegisterSuccess(ABTestInstanceData i_testInstanceData)
		{
			GGABTestUtils.PersistAndLoadToContextABTestConfigOnRegisterSuccess();
		}

		private static void OnABRegisterFail(int i_errorCode, string i_errorMessage)
		{
		}

		private static void OnABExitTest(string i_testKey, string i_extraPayload = null)
		{
		}

		private static void OnABTestBootFlowCompleted()
		{
		}
		#endregion
	}
}
