namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Marks a set of game statistics counters, such as the per-level LevelStats.
    /// </summary>
    public interface IMDStats
    {
    }
}
