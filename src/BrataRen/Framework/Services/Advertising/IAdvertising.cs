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
        bool IsRewardedVideoLoading(string infoId);

        void PrepareInterstitial(string infoId);
        bool CanShowInterstitial(string infoId);
        void ShowInterstitial(string infoId, bool reloadAfterDismiss = false);
        bool IsInterstitialLoaded(string infoId);
        bool IsInterstitialLoading(string infoId);

        void ShowBanner();
        void HideBanner();
        bool IsBannerShown();
        void SetBannerPosition(BannerPosition bannerPosition);

        void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false);
        void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack);
    }
}
