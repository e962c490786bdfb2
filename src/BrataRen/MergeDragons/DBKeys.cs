namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Keys of values that the game keeps in the local database (GGServices.GetDB()).
    /// </summary>
    public static class DBKeys
    {
        /// <summary>
        /// Set from the remote app settings; while true, a newer live app version makes the game
        /// ask the player to update.
        /// </summary>
        public const string FORCE_APP_UPDATE = "force_app_update";
    }
}
