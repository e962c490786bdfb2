/*
 * Holds the timestamp of the last register call, serialized under the key
 * lastRegisterCalledTimestamp.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    public class ABTestConfigData
    {
        public ABTestConfigData(
            long i_lastRegisterCalledTimestamp
        )
        {
            this.lastRegisterCalledTimestamp = i_lastRegisterCalledTimestamp;
        }

        /// <summary>
        /// Copies the single field into a new, independent instance.
        /// </summary>
        public ABTestConfigData Clone()
        {
            return new ABTestConfigData(this.lastRegisterCalledTimestamp);
        }


        #region FIELDS

        [JsonProperty(PropertyName="lastRegisterCalledTimestamp"  )]
        public long lastRegisterCalledTimestamp;
        #endregion //FIELDS
    }
}
