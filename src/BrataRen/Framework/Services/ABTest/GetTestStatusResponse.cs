/*
 * Status reply that adds the test's status string, read from testStatus, to the inherited status.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class GetTestStatusResponse : BaseResponse
    {
        public GetTestStatusResponse()
        {
        }

        #region FIELDS
        [JsonProperty(PropertyName="testStatus"  )]
        public string TestStatus;
        #endregion //FIELDS
    }
}
