/*
 * Base for service replies. Each new instance gets a fresh GUID key and a creation time in epoch
 * seconds. Both are ignored by JSON, so only status is read or written.
 */
using System;
using Newtonsoft.Json;
using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.ABTest
{
    internal abstract class BaseResponse
    {
        protected BaseResponse()
        {
            this.ResponseKey = System.Guid.NewGuid().ToString();
            // Set in the constructor, so for deserialized replies this records the time of
            // parsing.
            this.ResponseTimestamp = TimeUtils.GetEpochTimestamp();
        }

        [JsonIgnore]
        public string ResponseKey;

        [JsonProperty(PropertyName="status"  )]
        public string ResponseStatus;

        [JsonIgnore]
        public long ResponseTimestamp;
    }
}
