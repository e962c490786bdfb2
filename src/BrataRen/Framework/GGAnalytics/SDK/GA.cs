/*
 * Static entry point that holds one shared GAnalytics instance, which Init creates once the
 * supplied config passes validation. The public tracking calls forward to that instance. When Init
 * has not yet succeeded, each of them logs a message and does nothing, or returns null. Init must
 * run first, and later Init calls never replace the first instance or its config.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Logger;
using UnityEngine;

namespace BrataRen.Framework.GGAnalytics.SDK {
    public static class GA{
        private static GAnalytics _analytics =null;
        /// <summary>
        /// Dereferences _analytics without a check, so reading it before a successful Init throws
        /// NullReferenceException.
        /// </summary>
        internal static GAConfig config
        {
            get
            {
                return _analytics.config;
            }
        }

        /// <summary>
        /// A second call with a valid config is ignored, and the first config stays in force. An
        /// invalid config is rejected whether or not the SDK is already set up.
        /// </summary>
        internal static void Init(GAConfig config)
        {
            if (IsValidConfig(config))
            {
                if (_analytics == null) _analytics = new GAnalytics(config);
                else logger.Info("Already initialized, no action taken.");
            }
            else logger.Info("Invalid configuration provided.");
        }

        public static void TrackEvent(string eventType, Dictionary<string,string> parameters=null)
        {
            if (_analytics != null)
                _analytics.TrackEvent(eventType, parameters);
            else
                logger.Info("SDK has not been initialized. Initialize it first with BrasaBex.Init().");
        }

        public static void TrackRevenue(int amount, Dictionary<string, string> parameters = null)
        {
            if (_analytics != null)
                _analytics.TrackRevenue(amount, parameters);
            else
                logger.Info("SDK has not been initialized. Initialize it first with BrasaBex.Init().");
        }
        
        /// <summary>
        /// Returns null when the SDK is not initialized, so callers must check the result.
        /// </summary>
        public static Event CreateServerRevenueEvent(int i_amount, Dictionary<string, string> i_parameters = null)
        {
            if (_analytics != null)
                return _analytics.CreateServerRevenueEvent(i_amount, i_parameters);
            else
                logger.Info("SDK has not been initialized. Initialize it first with BrasaBex.Init().");
            return null;
        }
        
        /// <summary>
        /// A missing idfa or userId falls back to the configured value. If no IDFA is found
        /// anywhere, the message is logged but the call still goes through with the empty value.
        /// </summary>
        public static void TrackAttribution(string attributionId, string idfa=null, string userId = null)
        {
            if (_analytics != null)
            {
                if (string.IsNullOrEmpty(idfa))
                {
                    idfa = config.IDFA;
                    if (string.IsNullOrEmpty(idfa)) logger.Info("You need to provide IDFA either via parameter or in Config for Attribution.");
                }

                if (string.IsNullOrEmpty(userId)) userId = config.UserUniqueId;

                _analytics.TrackAttribution(attributionId, idfa, userId);
            }
            else logger.Info("SDK has not been initialized. Initialize it first with BrasaBex.Init().");
        }

        /// <summary>
        /// Checks run in order and stop at the first empty field, so only one message is logged.
        /// config itself must not be null, or the first check throws.
        /// </summary>
        internal static bool IsValidConfig(GAConfig config)
        {
            if (string.IsNullOrEmpty(config.ApplicationId))
            {
                logger.Info("Config does not provide an application identifier.");
                return false;
            }

            if (string.IsNullOrEmpty(config.UserUniqueId))
            {
                logger.Info("Config does not provide a unique user identifier.");
                return false;
            }

            if (string.IsNullOrEmpty(config.ApplicationVersion))
            {
                logger.Info("Config does not provide an Application Version, events will not be logged without a version.");
                return false;
            }

            return true;
        }
        
        private static LogWriter logger = GGLogger.GetLogWriter(typeof (GA), false);
    }
}
