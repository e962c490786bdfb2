/*
 * A plain record for one reward tier of an event: its level, the score threshold for it, the
 * reward id and a points-in-tier count, all set once by the constructor with no checks.
 */
using UnityEngine;

namespace BrataRen.MergeDragons {
    public class GGEventRewardTier {
        
        public int level;
        public int scoreThreshold;
        public string rewardId;
        public int pointsInTier;

        public GGEventRewardTier (
            int level,
            int scoreThreshold,
            string rewardId,
            int pointsInTier
        ) {
            this.level = level;
            this.scoreThreshold = scoreThreshold;
            this.rewardId = rewardId;
            this.pointsInTier = pointsInTier;
        }
    }
}
