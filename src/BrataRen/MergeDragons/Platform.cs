namespace BrataRen.Mergeforces.Firebase
{
    /// <summary>
    /// Store platform the game is configured for.
    /// </summary>
    public enum Platform
    {
        Android
    }
}
