/*
 * Reads optional A/B-test overrides for the chalice (energy) currency from the key
 * "sttg/chalicedata" in the GGServices database and answers cap, starting count, refresh time and
 * per-level cost queries with them. SetChaliceData takes the raw test value, turns it into
 * ChaliceTestData, stores it as JSON and clears the in-memory cache. GetChaliceData lazily reads
 * and parses the stored string on the next call. Each getter falls back to a base storage value or
 * to the default the caller passes when no data or no matching field exists.
 */
using BrataRen.Framework.Context;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class ChaliceTestManager
    {
        /// <summary>
        /// Stays null until a stored string parses successfully; a string that fails to parse
        /// leaves it null, so each later call reads and parses again.
        /// </summary>
        private static ChaliceTestData chaliceDataCached = null;

        public static ChaliceTestData GetChaliceData()
        {
            //Cached
            if (chaliceDataCached != null) return chaliceDataCached;

            //Decode and cache
            string chaliceDataString = GGServices.GetDB().GetString("sttg/chalicedata", null);
            // A missing or empty stored value means no test is active, so callers fall back to
            // their defaults.
            if (String.IsNullOrEmpty(chaliceDataString)) return null;

            chaliceDataCached = Deserialize(chaliceDataString);
            return chaliceDataCached;
        }

        public static void SetChaliceData(System.Object abDatumValue)
        {
            // Only a JObject is accepted; any other value type makes ParseData return null, and
            // the previously stored data stays in place.
            ChaliceTestData chaliceData = ParseData(abDatumValue);
            if(chaliceData == null)
            {
                Debug.Log("[CHALICE] Invalid chalice data received from ab test");
                return;
            }
                

            GGServices.GetDB().SetString( "sttg/chalicedata", Serialize(chaliceData), true);
            // Clearing instead of assigning makes the next GetChaliceData read back what was just
            // written, so the cache always mirrors the stored JSON.
            chaliceDataCached = null;
        }

        public static int GetChaliceCap()
        {
            // The cap field is nullable, so a test can override only some values and leave the
            // rest at their defaults.
            if (HasChaliceData() && GetChaliceData().chaliceCap != null) return GetChaliceData().chaliceCap.Value;
            return Globals.CurrencyBaseStorageAmounts[CurrencyID.Energy];
        }

        public static int GetChaliceStartingCount()
        {
            if (HasChaliceData() && GetChaliceData().startingChaliceCount != null) return GetChaliceData().startingChaliceCount.Value;
            // Without an override, a new game starts 8 above the base energy storage; with a base
            // of 50, for example, the start is 58.
            return Globals.CurrencyBaseStorageAmounts[CurrencyID.Energy] + 8;
        }

        public static int GetChaliceRefreshDurationInSeconds(int defaultDuration)
        {
            if (HasChaliceData() && GetChaliceData().chaliceRefreshDurationSeconds != null) return GetChaliceData().chaliceRefreshDurationSeconds.Value;
            return defaultDuration;
        }

        public static int GetChaliceCostForLevel(string levelId, int defaultCost)
        {
            // A level id absent from the map keeps the caller's default cost, so the map only
            // needs entries for levels whose cost changes.
            if (HasChaliceData() && GetChaliceData().chaliceCostByLevelId.ContainsKey(levelId))
                return GetChaliceData().chaliceCostByLevelId[levelId];
            return defaultCost;
        }

        private static ChaliceTestData ParseData(System.Object abTestData)
        {
            JObject data = abTestData as JObject;
            if (data == null) return null;
            return data.ToObject<ChaliceTestData>();
        }

        //Serializer [Data -> Json]
        private static string Serialize(ChaliceTestData data)
        {
            try
            {
                // On failure this logs and returns null instead of throwing, so a bad value never
                // interrupts the A/B callback.
                return JsonConvert.SerializeObject(data);
            }
            catch (Exception e)
            {
                Debug.LogError("[CHALICE] Exception while serializing chalice data: " + e);
                return null;
            }
        }

        //Deserialize [Json -> Data]
        private static ChaliceTestData Deserialize(string chaliceDataString)
        {
            try
            {
                // A parse failure returns null, which HasChaliceData treats the same as no data.
                return JsonConvert.DeserializeObject<ChaliceTestData>(chaliceDataString);
            }
            catch (Exception e)
            {
                Debug.LogError("[CHALICE] Exception while deserialing chalice data: " + e);
                return null;
            }
        }

        private static bool HasChaliceData() { return GetChaliceData() != null; }
    }
}
