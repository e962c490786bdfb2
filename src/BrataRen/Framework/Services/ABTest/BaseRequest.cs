/*
 * Base of the A/B test request bodies, carrying the app id, app version, platform and user id.
 * Json.NET writes each field under its attribute's name. Derived requests set all four through the
 * constructor, or use the empty one and set the public fields afterwards.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    /// <summary>
    /// The fields every A/B test request sends: the app, its version, the platform and the user.
    /// </summary>
    internal abstract class BaseRequest
    {
        protected BaseRequest()
        {
        }

        protected BaseRequest(
            string i_appID,
            string i_appVersion,
            string i_platform,
            string i_userID
        )
        {
            this.AppID = i_appID;
            this.AppVersion = i_appVersion;
            this.Platform = i_platform;
            this.UserID = i_userID;
        }

        #region FIELDS
        /// <summary>
        /// The wire name comes from the attribute, so renaming a field keeps the JSON unchanged,
        /// while editing PropertyName changes what the backend receives.
        /// </summary>
        [JsonProperty(PropertyName="appId"  )]
        public string AppID;

        [JsonProperty(PropertyName="appVersion"  )]
        public string AppVersion;

        [JsonProperty(PropertyName="platform"  )]
        public string Platform;

        [JsonProperty(PropertyName="userId"  )]
        public string UserID;
        #endregion //FIELDS
    }
}
