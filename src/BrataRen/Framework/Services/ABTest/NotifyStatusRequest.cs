/*
 * Request reporting a change to a test instance's status. The new status and the reason are
 * serialized as testInstanceStatus and reason. The test key is excluded from JSON because the
 * adapter places it in the URL path. The app, version, platform and user values go to BaseRequest.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class NotifyStatusRequest : BaseRequest
    {
        public NotifyStatusRequest(
            string i_appID,
            string i_appVersion,
            string i_platform,
            string i_userID,
            string i_testKey,
            string i_testInstanceStatus,
            string i_reason
        ) : base(i_appID, i_appVersion, i_platform, i_userID)
        {
            this.TestKey = i_testKey;
            this.TestInstanceStatus = i_testInstanceStatus;
            this.Reason = i_reason;
        }

        #region FIELDS

        /// <summary>
        /// Changing this to a serialized member would also send the key in the body; the service
        /// currently gets it only from the path.
        /// </summary>
        [JsonIgnore]
        public string TestKey;

        [JsonProperty(PropertyName="testInstanceStatus"  )]
        public string TestInstanceStatus;
        
        [JsonProperty(PropertyName="reason"  )]
        public string Reason;
        #endregion //FIELDS
    }
}
