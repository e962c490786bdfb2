/*
 * Holds a live event's gacha tiers keyed by string; the parameterless constructor starts with an
 * empty map, while the other keeps the caller's map as passed.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
    public class LiveEventGachaRO
    {
        public LiveEventGachaRO()
        {
            GachaTierMap = new Dictionary<string, LiveEventGachaTierRO>();
        }

        public LiveEventGachaRO(Dictionary<string, LiveEventGachaTierRO> i_gachaTierMap)
        {
            GachaTierMap = i_gachaTierMap;
        }

        public Dictionary<string, LiveEventGachaTierRO> GachaTierMap { get; set; }
    }
}
