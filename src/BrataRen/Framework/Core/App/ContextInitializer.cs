/*
 * Seeds named contexts with key-value settings through the fluent ContextBuilder chain, where each
 * BeginContext to EndContext block writes data under one context name. Initialize fills the
 * analytics, game backend and A/B test contexts with fixed values. CoreAppContextInitializer.Run
 * writes the CoreApp context from the given config plus fixed platform and environment values.
 * CoreSDKContextUpdater.Run copies GGApp.Environment into the AnalyticsService context.
 * AnalyticsService.Awake reads that Environment entry and falls back to PRODUCTION when it is
 * absent, so the updater has to run before Awake for its value to count.
 */
using System;
using BrataRen.Framework.Context;

namespace BrataRen.Framework.Core.App
{
    /// <summary>
    /// Fills the contexts that the services read their settings from. Must run before GGApp.Init.
    /// The game backend and the A/B test service use their Mock adapters; analytics has its
    /// application id and Adjust token, and no other Adjust event tokens.
    /// </summary>
    public static class ContextInitializer
    {
        public static void Initialize()
        {
            ContextBuilder.Create()
              .BeginContext("AnalyticsService")
                .PutData("ApplicationId", "gg-app")
                .PutData("AdjustAppToken", "adjust-app-token")
                .PutData("AdjustCustomEventTokenMap", new System.Collections.Generic.Dictionary<string, string>())
              .EndContext()
              .BeginContext("Context_GameBackend")
                .PutData("gameBackendAdapter", "Mock")
                .PutData("ENABLE_PERSISTENCY", true)
                .PutData("ENABLE_LEADERBOARD", true)
                .PutData("ENABLE_PLAYER_PROFILE", true)
                .PutData("ctx/data/enableLiveEvents", true)
                .PutData("ctx/data/enableCommonBackendSubService", true)
                .PutData("ctx/data/enablePushNotificationService", true)
              .EndContext()
              .BeginContext("ABTestService")
                .PutData("apiAdapter", "Mock")
              .EndContext();
        }
    }

    internal static class CoreAppContextInitializer
    {
        /// <summary>
        /// Platform and Environment are fixed to ANDROID and PRODUCTION whatever the config holds.
        /// Only the app id and run mode come from i_config, and a null Mode falls back to
        /// PRODUCTION.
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
        public static void Run()
        {
            // Adds or overwrites the Environment entry in the AnalyticsService context that
            // Initialize creates. AnalyticsService.Awake casts this value to GGEnvironment.
            ContextBuilder.Create()
              .BeginContext("AnalyticsService")
              .PutData("Environment", GGApp.Environment)
              .EndContext();
        }
    }
}
