namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Kind of an ad unit. UNKOWN stands for "any type" where a filter is expected.
    /// </summary>
    public enum AdType
    {
        UNKOWN,
        BANNER,
        INTERSTITIAL,
        REWARDED_VIDEO
    }
}
