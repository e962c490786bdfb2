using System;

namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// The ad service: rewarded videos, interstitials and a banner, each ad picked by its info id,
    /// with listeners for the events of the ads.
    /// </summary>
    public interface IAdvertising : IService
    {
        void EnableRewardedVideo();
        void PrepareRewardedVideo(string infoId);
        bool CanShowRewardedVideo(string infoId);
        void ShowRewardedVideo(string infoId, bool reloadAfterDismiss = false);
        bool IsRewardedVideoLoaded(string infoId);

        void ShowBanner();
        bool IsBannerShown();

        void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false);
        void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack);
    }
}
