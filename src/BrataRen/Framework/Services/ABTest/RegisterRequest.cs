/*
 * Register request that adds the user type, serialized under the JSON key "type", to the app,
 * version, platform and user values held by BaseRequest.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class RegisterRequest : BaseRequest
    {
        public RegisterRequest(
            string i_appID,
            string i_appVersion,
            string i_platform,
            string i_userID,
            string i_userType
        ) : base(i_appID, i_appVersion, i_platform, i_userID)
        {
            this.UserType = i_userType;
        }

        /// <summary>
        /// The private parameterless constructor keeps outside code from building a request without
        /// the base values.
        /// </summary>
        private RegisterRequest ()
        {
        }

        #region FIELDS

        [JsonProperty(PropertyName="type"  )]
        public string UserType;
        #endregion //FIELDS
    }
}
