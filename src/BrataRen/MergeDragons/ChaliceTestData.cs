/*
 * Plain data holder for chalice values: three nullable integers that may stay null and a map from
 * level id string to cost.
 */
namespace BrataRen.MergeDragons
{
	public class ChaliceTestData
	{
		public int? chaliceCap;
		public int? startingChaliceCount;
		public int? chaliceRefreshDurationSeconds;
		public System.Collections.Generic.Dictionary<string, int> chaliceCostByLevelId;

		public ChaliceTestData()
		{
			return;
		}
	}
}
