/*
 * Holds one A/B test assignment as a record mapped to JSON, with eleven public fields, each bound
 * by attribute to a camel-case JSON key and set one by one by the constructor. Two read-only
 * properties, ignored by JSON, give the variant payload as text or as a dictionary. Clone builds a
 * new record from the same field values.
 */
namespace BrataRen.Framework.Services.ABTest
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class ABTestInstanceData
    {
        [JsonProperty(PropertyName = "testKey")] public string TestKey;
        [JsonProperty(PropertyName = "variantKey")] public string VariantKey;
        /// <summary>
        /// The variant payload is kept as a parsed JSON tree rather than as text.
        /// </summary>
        [JsonProperty(PropertyName = "variantData")] public JObject VariantData;
        [JsonProperty(PropertyName = "testStatus")] public string TestStatus;
        [JsonProperty(PropertyName = "registerTimestamp")] public string RegisterTimestamp;
        [JsonProperty(PropertyName = "leaveTimestamp")] public string LeaveTimestamp;
        /// <summary>
        /// The JSON keys startDate and endDate map to fields named ...Timestamp. Like every
        /// timestamp here, they stay raw strings and are never parsed.
        /// </summary>
        [JsonProperty(PropertyName= "startDate")] public string TestStartTimestamp;
        [JsonProperty(PropertyName = "endDate")] public string TestEndTimestamp;
        [JsonProperty(PropertyName = "testInstanceStatus")] public string TestInstanceStatus;
        [JsonProperty(PropertyName = "registerAppVersion")] public string RegisterAppVersion;
        [JsonProperty(PropertyName = "registerBuildNumber")] public string RegisterBuildNumber;

        public ABTestInstanceData(string i_testKey, string i_variantKey, JObject i_variantData, string i_testStatus, string i_registerTimestamp, string i_leaveTimestamp, string i_testStartTimestamp, string i_testEndTimestamp,
            string i_testInstanceStatus, string i_registerAppVersion, string i_registerBuildNumber)
        {
            this.TestKey = i_testKey;
            this.VariantKey = i_variantKey;
            this.VariantData = i_variantData;
            this.TestStatus = i_testStatus;
            this.RegisterTimestamp = i_registerTimestamp;
            this.LeaveTimestamp = i_leaveTimestamp;
            this.TestEndTimestamp = i_testEndTimestamp;
            this.TestStartTimestamp = i_testStartTimestamp;
            this.TestInstanceStatus = i_testInstanceStatus;
            this.RegisterAppVersion = i_registerAppVersion;
            this.RegisterBuildNumber = i_registerBuildNumber;
        }

        [JsonIgnore] public string VariandDataAsStr
        {
            // Returns null when there is no variant data. Otherwise it returns JObject.ToString,
            // which is indented JSON text.
            get { return this.VariantData == null ? null : this.VariantData.ToString(); }
        }

        [JsonIgnore] public System.Collections.Generic.Dictionary<string, object> VariandDataAsDict
        {
            // Round-trips through text, so each read builds a fresh dictionary. Nested objects
            // come back as Json.NET token values, not as nested dictionaries.
            get { return this.VariantData == null ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(this.VariantData.ToString()); }
        }

        public ABTestInstanceData Clone()
        {
            // Shallow copy: the clone shares the same VariantData JObject, so edits to its
            // contents show in both.
            return new ABTestInstanceData(this.TestKey, this.VariantKey, this.VariantData, this.TestStatus, this.RegisterTimestamp, this.LeaveTimestamp, 
                this.TestStartTimestamp, this.TestEndTimestamp, this.TestInstanceStatus, this.RegisterAppVersion, this.RegisterBuildNumber);
        }
    }
}
