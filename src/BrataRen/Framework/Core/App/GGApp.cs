using System;
using System.Collections.Generic;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.User;

namespace BrataRen.Framework.Core.App
{
    /// <summary>
    /// Boots the framework: fills the "CoreApp" context, copies the environment to the analytics
    /// context, then registers and starts the core services (local database over PlayerPrefs,
    /// user, analytics, A/B test) in the ServiceLocator. ContextInitializer.Initialize must run
    /// first.
    /// </summary>
    public static class GGApp
    {
        /// <summary>
        /// A null adapter list gives the analytics service its default adapters. The A/B test
        /// service talks to the mock backend when the "ABTestService" context says "Mock" under
        /// "apiAdapter", and to the A/B backend otherwise.
        /// </summary>
        public static void Init(GGAppConfig i_config, List<IAnalyticsAdapter> i_analyticsAdapters)
        {
            CoreAppContextInitializer.Run(i_config);
            CoreSDKContextUpdater.Run();

            object apiAdapterType = Context.Context.GetInstance().GetData(ABTestService.CONTEXT_NAME, "apiAdapter");
            IABTestAPIAdapter apiAdapter = "Mock".Equals(apiAdapterType) ? (IABTestAPIAdapter)new MockABTestAPIAdapter() : new BrataRenABTestAPIAdapter();

            Dictionary<Type, IService> services = new Dictionary<Type, IService>
            {
                { typeof(IPersistencyService), new PersistencyService(new IDataStoreAdapter[] { new PlayerPrefsAdapter() }) },
                { typeof(IUserService), new UserService() },
                { typeof(IAnalyticsService), new AnalyticsService(i_analyticsAdapters) },
                { typeof(IABTestService), new ABTestService(i_config.GGAppID, apiAdapter, i_config.OnABTestRegisterSuccess, i_config.OnABTestRegisterError,
                    i_config.OnABTestExitTest, i_config.OnABTestBootFlowCompleted) },
            };
            ServiceLocator.Instance.LoadServices(services, null);
        }

        /// <summary>
        /// The environment stored in the "CoreApp" context, UNKNWON before Init.
        /// </summary>
        public static GGEnvironment Environment
        {
            get
            {
                object environment = Context.Context.GetInstance().GetData("CoreApp", "Environment");
                return environment == null ? GGEnvironment.UNKNWON : (GGEnvironment)environment;
            }
        }

        /// <summary>
        /// The version of the installed app, as the engine reports it.
        /// </summary>
        public static string AppVersion
        {
            get { return UnityEngine.Application.version; }
        }
    }
}
