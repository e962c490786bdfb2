namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Live view of the heal and merge counters of the level being played. The counts are the ones
    /// kept in LevelUtils.Stats, read at the moment they are asked for, so they follow its Reset.
    /// </summary>
    public class LevelCounter
    {
        private static readonly LevelCounter instance = new LevelCounter();

        public static LevelCounter Instance { get { return instance; } }

        private LevelCounter()
        {
        }

        public int mergeHealCount { get { return LevelUtils.Stats.noOfTilesHealedByMerge; } }

        public int heartHealCount { get { return LevelUtils.Stats.noOfTilesHealedByHearts; } }

        public int boosterHealCount { get { return LevelUtils.Stats.noOfTilesHealedByBoosts; } }

        public int autoHealCount { get { return LevelUtils.Stats.noOfTilesHealedByAutomaticallyAtEnd; } }

        public int mergeCount { get { return LevelUtils.Stats.mergeCount; } }
    }
}
