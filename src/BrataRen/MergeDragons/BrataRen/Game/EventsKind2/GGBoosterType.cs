namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
    /// <summary>
    /// The competition booster the player has selected; None when no booster is active.
    /// </summary>
    public enum GGBoosterType : int
    {
        None = 0,
        ShovelSelected = 1,
        BombSelected = 2,
        SwapperSelected = 3,
    }
}
