/*
 * Request for a test's status. The test key is ignored by JSON and serves only to build the URL
 * path. The remaining fields go to BaseRequest.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class GetTestStatusRequest : BaseRequest
    {
        /// <summary>
        /// A protected parameterless constructor, so only subclasses can create an empty request.
        /// </summary>
        protected GetTestStatusRequest()
        {
        }

        public GetTestStatusRequest(
            string i_appID,
            string i_appVersion,
            string i_platform,
            string i_userID,
            string i_testKey
        ) : base(i_appID, i_appVersion, i_platform, i_userID)
        {
            this.TestKey = i_testKey;
        }

        #region FIELDS

        [JsonIgnore]
        public string TestKey;
        #endregion //FIELDS
    }
}
