/*
 * Members are grouped by ad format. Banners have shown, dismissed, clicked and failed.
 * Interstitials add loaded and expired to those. Rewarded ads drop clicked but add reward received
 * and failed to play.
 */
namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Events an ad adapter reports to its listeners.
    /// </summary>
    public enum AdEvent
    {
        BANNER_SHOWN,
        BANNER_DISMISSED,
        BANNER_CLICKED,
        BANNER_FAILED,
        INTERSTITIAL_LOADED,
        INTERSTITIAL_SHOWN,
        INTERSTITIAL_DISMISSED,
        INTERSTITIAL_CLICKED,
        INTERSTITIAL_EXPIRED,
        INTERSTITIAL_FAILED,
        REWARDED_LOADED,
        REWARDED_SHOWN,
        REWARDED_DISMISSED,
        REWARDED_REWARD_RECEIVED,
        REWARDED_EXPIRED,
        REWARDED_FAILED,
        REWARDED_FAILED_TO_PLAY
    }
}
