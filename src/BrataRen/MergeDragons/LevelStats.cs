/*
 * Holds per-level counters for merges, moves, orders, combos, earned currency, lives and healed
 * tiles. The constructor calls Reset, so a new instance starts at zero, and Reset can be called
 * again to reuse the same object for another level.
 */
namespace BrataRen.MergeDragons
{
	public class LevelStats : IMDStats
	{
		public int mergeCount;
		public int movesCount;
		public int orderCount;
		public int comboCount;
		public int coinsEarned;
		public int gemsEarned;
		public int stonesEarned;

		public int lifeEarned;

		public int noOfTilesHealedByMerge;
		public int noOfTilesHealedByHearts;
		public int noOfTilesHealedByBoosts;
		public int noOfTilesHealedByAutomaticallyAtEnd;
		public bool allTilesHealed;

		public LevelStats()
		{
			Reset();
		}

		public void Reset()
		{
			mergeCount = 0;
			movesCount = 0;
			orderCount = 0;
			comboCount = 0;
			coinsEarned = 0;
			gemsEarned = 0;
			stonesEarned = 0;
			lifeEarned = 0;
			noOfTilesHealedByMerge = 0;
			noOfTilesHealedByHearts = 0;
			noOfTilesHealedByBoosts = 0;
			noOfTilesHealedByAutomaticallyAtEnd = 0;
			allTilesHealed = false;
		}
	}
}
