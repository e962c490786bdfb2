/*
 * Reply to a status notification, echoing the test key and the instance status under testKey and
 * testInstanceStatus.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class NotifyStatusResponse : BaseResponse
    {
        public NotifyStatusResponse()
        {
        }

        #region FIELDS

        [JsonProperty(PropertyName="testKey"  )]
        public string TestKey;

        [JsonProperty(PropertyName="testInstanceStatus"  )]
        public string TestInstanceStatus;
        #endregion //FIELDS
    }
}
