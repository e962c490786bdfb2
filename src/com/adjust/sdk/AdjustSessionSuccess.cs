/*
 * Holds the fields of a session-success callback parsed from a JSON string, plus an optional
 * nested response dictionary. GetJsonResponse returns that dictionary as a string through
 * AdjustUtils. The empty constructor leaves every property unset.
 */
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustSessionSuccess
    {
        public AdjustSessionSuccess()
        {
        }

        public AdjustSessionSuccess(string jsonString)
        {
            JSONNode jsonObject = JSON.Parse(jsonString);
            // When parsing yields null, every property keeps its default.
            if (jsonObject == null)
            {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyTimestamp);

            // Reached only after the flat fields are set, so a missing or non-object response
            // entry leaves just JsonResponse null.
            JSONNode jsonResponseObject = jsonObject[AdjustUtils.KeyJsonResponse];
            if (jsonResponseObject == null) { return; }
            if (jsonResponseObject.AsObject == null) { return; }
            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseObject.AsObject, this.JsonResponse);
        }

        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<String, Object> JsonResponse { get; set; }

        /// <summary>
        /// Replaces JsonResponse with one built from the whole string. A null parse keeps the
        /// earlier value.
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
