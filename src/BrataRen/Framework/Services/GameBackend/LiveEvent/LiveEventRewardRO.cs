/*
 * Describes the rewards of a live event: a reward set with an id and a list of tiers, each tier
 * pairing a tier number with the id of the object it grants. Every constructor only copies its
 * arguments, and the one-argument constructor leaves Tiers null.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
    {
    public class LiveEventRewardRO
        {
        public LiveEventRewardRO() { }
        public LiveEventRewardRO(string i_id)
            {
            ID                          = i_id;
            }
        public LiveEventRewardRO(
                            string                        i_id,
                            List<LiveEventRewardTierRO>   i_tiers)
            {
            ID                          = i_id;
            Tiers                       = i_tiers;
            }

        public string                       ID      { get; set; }
        /// <summary>
        /// Stored by reference. Null unless set through the two-argument constructor or the setter.
        /// </summary>
        public List<LiveEventRewardTierRO>  Tiers   { get; set; }
        }

    /// <summary>
    /// One step in a reward set. Nothing here ties Tier to the tier's position in the list.
    /// </summary>
    public class LiveEventRewardTierRO
        {
        public LiveEventRewardTierRO() { }
        public LiveEventRewardTierRO(
                            int                           i_tier,
                            string                        i_rewardObjectID)
            {
            Tier                        = i_tier;
            RewardObjectID              = i_rewardObjectID;
            }

        public int                  Tier                    { get; set; }
        public string               RewardObjectID          { get; set; }
        }
    }
