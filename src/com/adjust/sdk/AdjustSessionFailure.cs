/*
 * Holds the fields of a session-failure callback parsed from a JSON string, including whether a
 * retry follows, plus an optional nested response dictionary. The empty constructor leaves every
 * property unset.
 */
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustSessionFailure
    {
        public AdjustSessionFailure()
        {
        }

        public AdjustSessionFailure(string jsonString)
        {
            JSONNode jsonObject = JSON.Parse(jsonString);
            if (jsonObject == null)
            {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean accepts "true" or "false" in any letter case and maps null to
            // false. Any other text throws FormatException.
            this.WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyWillRetry));

            // The flat fields come first, so an absent or non-object response entry keeps them and
            // leaves JsonResponse null.
            JSONNode jsonResponseObject = jsonObject[AdjustUtils.KeyJsonResponse];
            if (jsonResponseObject == null) { return; }
            if (jsonResponseObject.AsObject == null) { return; }
            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseObject.AsObject, this.JsonResponse);
        }

        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }
        public Dictionary<String, Object> JsonResponse { get; set; }

        /// <summary>
        /// Parses the whole string as the response and replaces JsonResponse. A null parse keeps
        /// the previous value.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            JSONNode jsonObject = JSON.Parse(jsonResponseString);
            if (jsonObject == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<String, Object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonObject.AsObject, this.JsonResponse);
        }

        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }
}
