/*
 * Error reply that adds a numeric code and a message, read from errorCode and errorMessage, to the
 * inherited status.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class ErrorResponse : BaseResponse
    {
        public ErrorResponse()
        {
        }

        #region FIELDS
        [JsonProperty(PropertyName="errorCode"  )]
        public int ErrorCode;
        
        [JsonProperty(PropertyName="errorMessage"  )]
        public string ErrorMessage;
        #endregion //FIELDS
    }
}
