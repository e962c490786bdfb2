/*
 * The victory chest's four states, with fixed int values 0 to 3.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
    public enum VictoryChestState : int
    {
        Empty = 0,
        Locked = 1,
        Unlocking = 2,
        Ready = 3,
    }
}
