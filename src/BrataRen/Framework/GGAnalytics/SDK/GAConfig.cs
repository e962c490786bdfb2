/*
 * Builder-style settings object for the analytics SDK, where each Set method assigns one field and
 * returns the same instance for chaining. Device, OS and timezone are read from Unity and the
 * system clock when the object is constructed. Env picks which of two base URLs the endpoint
 * properties use.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.GGAnalytics.SDK
{
    internal class GAConfig
    {
        private const string SDK_VERSION = "2.0.1";
        private const string ANALYTICS_URL_PROD = "https://analytics.example/";
        private const string ANALYTICS_URL_SANDBOX = "https://analytics-sandbox.example/";
        public const Mode DEBUG = Mode.DEBUG;
        public const Mode PROD = Mode.PROD;
        public Mode Mode;
        public string UserUniqueId;
        public string IDFA;
        public string Device = UnityEngine.SystemInfo.deviceModel;
        public BufferType bufferType;
        public string OS = UnityEngine.SystemInfo.operatingSystem;
        /// <summary>
        /// Fixed at construction: an offset of +2 hours becomes "02:00:00" and -5 hours becomes
        /// "-05:00:00", so a later change of clock or zone is not reflected.
        /// </summary>
        public string Timezone = TimeZone.CurrentTimeZone.GetUtcOffset (DateTime.Now).ToString ();
        public string ApplicationId;
        public string ApplicationVersion;
        public Environment Env = Environment.Production;
        /// <summary>
        /// Stores a function per key rather than a fixed string, so each value is produced only
        /// when the function is called.
        /// </summary>
        public Dictionary<string,Func<string>> PayloadAdditions = new Dictionary<string, Func<string>> ();

        /// <summary>
        /// Both branches leave Env as Production, because the field initializer and
        /// SetEnvironmentAutomatically assign the same value.
        /// </summary>
        public GAConfig(bool setEnvAutomatically = true)
        {
            if (setEnvAutomatically) SetEnvironmentAutomatically();    
        }

        public string SDKVersion
        {
            get { return SDK_VERSION; }
        }

        /// <summary>
        /// Any Env other than Sandbox yields the production URL.
        /// </summary>
        public string AnalyticsEndpoint
        {
            get
            {
                if (Env != Environment.Sandbox)
                {
                    return ANALYTICS_URL_PROD;
                }
                else
                {
                    return ANALYTICS_URL_SANDBOX;
                }
            }
        }

        /// <summary>
        /// Both base URLs end in a slash, so this appends a path segment under whichever base Env
        /// selects.
        /// </summary>
        public string AttributionEndPoint
        {
            get { return AnalyticsEndpoint + "id-mapping"; }
        }

        public GAConfig SetApplicationId(string appId)
        {
            ApplicationId = appId;
            return this;
        }

        public GAConfig SetMode(Mode mode)
        {
            Mode = mode;
            return this;
        }

        public GAConfig SetUserId(string userId)
        {
            UserUniqueId = userId;
            return this;
        }

        public GAConfig SetIDFA(string idfa)
        {
            IDFA = idfa;
            return this;
        }

        public GAConfig SetApplicationVersion(string applicationVersion)
        {
            ApplicationVersion = applicationVersion;

            return this;
        }

        /// <summary>
        /// Uses Dictionary.Add, so a repeated key throws ArgumentException and a null key throws
        /// ArgumentNullException.
        /// </summary>
        public GAConfig AddToPayload (string key, Func<string> valueMethod) {
            PayloadAdditions.Add (key, valueMethod);

            return this;
        }

        public GAConfig SetEnvironment(Environment value)
        {
            Env = value;

            return this;
        }

        public GAConfig SetBuffertype(BufferType i_bufferType) {
            bufferType = i_bufferType;

            return this;
        }

        public void SetEnvironmentAutomatically()
        {
            Env = Environment.Production;
        }
    }
}
