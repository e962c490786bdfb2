/*
 * Plain data holder for one progress snapshot: a level, two per-tier counters and a reward id, all
 * set by the constructor and left publicly writable.
 */
namespace BrataRen.MergeDragons
{
    public class GGEventProgress
    {
        public int level;
        public int pointsInCurrentTier;
        public int progressInCurrentTier;
        public string rewardId;

        public GGEventProgress(int level, int pointsInCurrentTier, int progressInCurrentTier, string rewardId)
        {
            this.level = level;
            this.pointsInCurrentTier = pointsInCurrentTier;
            this.progressInCurrentTier = progressInCurrentTier;
            this.rewardId = rewardId;
        }
    }
}
