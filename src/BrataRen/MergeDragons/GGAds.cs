using System;
using UnityEngine;
using BrataRen.Framework.Services.Advertising;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The game's rewarded videos, through the ad service registered in GGServices. A reward is
    /// handed out only when the ad service reports that the video paid its reward.
    /// </summary>
    public static class GGAds
    {
        /// <summary>
        /// Raised each time the ad service has a rewarded video ready.
        /// </summary>
        public static event EventHandler OnRewardedVideoLoaded;

        private static bool initialized;

        private static string pendingTag;
        private static object pendingData;
        private static Action<string, object> pendingCallback;

        private static string RewardedVideoInfoId { get { return DummyAndroidAdAdapter.REWARDED_VIDEO_INFO_ID; } }

        /// <summary>
        /// Listens to the ad service; the service must be registered and awake.
        /// </summary>
        public static void Init()
        {
            if (initialized)
                return;

            IAdvertising ads = GGServices.GetAds();
            ads.AddListener(AdEvent.REWARDED_LOADED, OnRewardedLoaded);
            ads.AddListener(AdEvent.REWARDED_REWARD_RECEIVED, OnRewardReceived);
            ads.AddListener(AdEvent.REWARDED_FAILED_TO_PLAY, OnRewardedFailedToPlay);
            initialized = true;
        }

        /// <summary>
        /// Asks the ad service for a video, unless rewarded videos are switched off or one is
        /// already loaded.
        /// </summary>
        public static void PrepareRewardedVideo()
        {
            if (!MergeDragonsAppConfig.REWARDED_VIDEO_ENABLED)
                return;

            IAdvertising ads = GGServices.GetAds();
            if (!ads.IsRewardedVideoLoaded(RewardedVideoInfoId))
                ads.PrepareRewardedVideo(RewardedVideoInfoId);
        }

        public static bool CanShowRewardedVideo()
        {
            if (!MergeDragonsAppConfig.REWARDED_VIDEO_ENABLED)
                return false;

            return GGServices.GetAds().CanShowRewardedVideo(RewardedVideoInfoId);
        }

        /// <summary>
        /// Shows a video for the reward named by i_tag. i_onRewarded gets the tag and i_data back
        /// once the video paid its reward; without a video to show nothing happens.
        /// </summary>
        public static void ShowRewardedVideo(string i_tag, object i_data, Action<string, object> i_onRewarded)
        {
            if (!CanShowRewardedVideo())
            {
                Debug.Log("[GGAds] No rewarded video to show for " + i_tag);
                return;
            }

            // A later show replaces a reward that was never paid.
            pendingTag = i_tag;
            pendingData = i_data;
            pendingCallback = i_onRewarded;

            GGServices.GetAds().ShowRewardedVideo(RewardedVideoInfoId, true);
        }

        private static void OnRewardedLoaded(AdEvent i_event, AdEventData i_data)
        {
            if (OnRewardedVideoLoaded != null)
                OnRewardedVideoLoaded(null, EventArgs.Empty);
        }

        private static void OnRewardReceived(AdEvent i_event, AdEventData i_data)
        {
            Action<string, object> callback = pendingCallback;
            string tag = pendingTag;
            object data = pendingData;
            ClearPending();

            if (callback != null)
                callback(tag, data);
        }

        private static void OnRewardedFailedToPlay(AdEvent i_event, AdEventData i_data)
        {
            Debug.Log("[GGAds] Rewarded video failed to play for " + pendingTag);
            ClearPending();
        }

        private static void ClearPending()
        {
            pendingTag = null;
            pendingData = null;
            pendingCallback = null;
        }
    }
}
