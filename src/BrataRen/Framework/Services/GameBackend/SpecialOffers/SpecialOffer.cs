/*
 * Holds one special offer as plain settable properties, filled from JSON by Json.NET in Parse.
 */
using BrataRen.Framework.Services.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.SpecialOffers
{
    public class SpecialOffer
    {
        public SpecialOffer()
        {
        }

        public string OfferKey { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public IDictionary<string, string> Data { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// The time fields are unsigned 32-bit, so a negative or oversized JSON number fails
        /// conversion and makes Parse return null.
        /// </summary>
        public uint StartTime { get; set; }
        public uint EndTime { get; set; }
        public uint Duration { get; set; }
        public string ProductID { get; set; }
        public uint AssignmentEndsAt { get; set; }

        public static SpecialOffer Parse(string jsonData)
        {
            // Malformed or null input is logged and yields null instead of an exception, so
            // callers must null-check the result.
            try
            {
                return JsonConvert.DeserializeObject<SpecialOffer>(jsonData);
            }
            catch (Exception e)
            {
                GameBackendService.Log("[SpecialOffer][Error] Could not deserialize the response. Error details: " + e.Message);
                return null;
            }
        }
    }
}
