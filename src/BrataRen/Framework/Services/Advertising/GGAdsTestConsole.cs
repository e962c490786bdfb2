namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Settings of the ads test console's log output.
    /// </summary>
    public static class GGAdsTestConsole
    {
        /// <summary>
        /// Colour of debug lines, as eight hex digits after '#'.
        /// </summary>
        public const string debugColor = "#00ffffff";
    }
}
