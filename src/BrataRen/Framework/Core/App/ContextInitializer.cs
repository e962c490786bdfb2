using System;
using BrataRen.Framework.Context;

namespace BrataRen.Framework.Core.App
{
    internal static class CoreAppContextInitializer
    {
        /// <summary>
        /// Platform and environment are fixed to Android and production here; only the run mode
        /// comes from config, defaulting to production when null.
        /// </summary>
        public static void Run(GGAppConfig i_config)
        {
            ContextDataBuilder contextBuilder = ContextBuilder.Create()
              .BeginContext("CoreApp")
                .PutData("GGAppID", i_config.GGAppID)
                .PutData("Platform", GGPlatform.ANDROID)
                .PutData("PlatformStr", CommonUtils.EnumToString(GGPlatform.ANDROID, true))
                .PutData("Environment", GGEnvironment.PRODUCTION)
                .PutData("EnvironmentStr", CommonUtils.EnumToString(GGEnvironment.PRODUCTION, true))
                .PutData("AppRunMode", i_config.Mode ?? GGMode.PRODUCTION)
                .PutData("BundleID", AppSettings.bundleIdentifier)
                .PutData("BundleVersion", AppSettings.version)
                .PutData("BundleBuildNumber", AppSettings.buildNumber);

            contextBuilder.EndContext();
        }
    }

    internal static class CoreSDKContextUpdater
    {
        /// <summary>
        /// Copies the app environment into the context that AnalyticsService reads during Awake, so
        /// it must run before that Awake.
        /// </summary>
        public static void Run()
        {
            ContextBuilder.Create()
              .BeginContext("AnalyticsService")
              .PutData("Environment", GGApp.Environment)
              .EndContext();
        }
    }
}
