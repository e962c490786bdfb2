/*
 * Holds the fields of an event-success callback parsed from a JSON string, plus an optional nested
 * response dictionary. GetJsonResponse hands that dictionary to AdjustUtils and returns the
 * resulting string. The empty constructor leaves every property unset so it can be filled by hand.
 */
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEventSuccess
    {
        public AdjustEventSuccess()
        {
        }

        public AdjustEventSuccess(string jsonString)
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
            this.EventToken = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyEventToken);

            // The flat fields are set first, so a missing or non-object response entry keeps them
            // and leaves only JsonResponse null.
            JSONNode jsonResponseObject = jsonObject[AdjustUtils.KeyJsonResponse];
            if (jsonResponseObject == null) { return; }
            if (jsonResponseObject.AsObject == null) { return; }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseObject.AsObject, this.JsonResponse);
        }

        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public string EventToken { get; set; }
        public Dictionary<String, Object> JsonResponse { get; set; }

        /// <summary>
        /// Treats the whole string as the response and replaces any earlier JsonResponse. A null
        /// parse leaves the old value in place.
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
