// Stands in for the MoPub ads SDK for Unity: MoPub (the static calls), MoPubManager (its static events and the
// data they carry) and MoPubAdPosition. A plain stand-in, not a rebuild of the ad network: there is never an ad to
// show. A banner, interstitial or rewarded video request ends in the matching load-failed event
// (onAdFailedEvent, onInterstitialFailedEvent, onRewardedVideoFailedEvent), raised on the next frame as the SDK's
// own events are (so a caller that marks the request as pending after the call sees the failure afterwards);
// showing a rewarded video ends in onRewardedVideoFailedToPlayEvent; nothing is ever loaded, shown or clicked.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition
{
	TopLeft,
	TopCenter,
	TopRight,
	Centered,
	BottomLeft,
	BottomCenter,
	BottomRight
}

public static class MoPub
{
	private const string NoAd = "No ad available";

	public static void loadBannerPluginsForAdUnits(string[] adUnitIds)
	{
	}

	public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds)
	{
	}

	public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
	{
	}

	public static void initializeRewardedVideo()
	{
	}

	public static void createBanner(string adUnitId, MoPubAdPosition position)
	{
		MoPubManager.RaiseAdFailed(new MoPubManager.AdInfoData(adUnitId, NoAd));
	}

	public static void showBanner(string adUnitId, bool shouldShow)
	{
	}

	public static void destroyBanner(string adUnitId)
	{
	}

	public static void requestInterstitialAd(string adUnitId)
	{
		MoPubManager.RaiseInterstitialFailed(new MoPubManager.AdInfoData(adUnitId, NoAd));
	}

	public static void showInterstitialAd(string adUnitId)
	{
	}

	public static void requestRewardedVideo(string adUnitId)
	{
		MoPubManager.RaiseRewardedVideoFailed(new MoPubManager.RewardedVideoData(adUnitId, string.Empty, null, null, 0));
	}

	public static bool hasRewardedVideo(string adUnitId)
	{
		return false;
	}

	public static void showRewardedVideo(string adUnitId)
	{
		MoPubManager.RaiseRewardedVideoFailedToPlay(new MoPubManager.RewardedVideoData(adUnitId, string.Empty, null, null, 0));
	}
}

/// <summary>
/// Raises the SDK's events. Like the SDK's own manager it lives on a GameObject that survives scene loads; it is
/// created on first use and raises the pending events in its Update.
/// </summary>
public class MoPubManager : MonoBehaviour
{
	public class AdInfoData
	{
		public string adUnitId;
		public string networkName;
		public Dictionary<string, object> networkData;
		public float width;
		public float height;
		public string errorString;

		public AdInfoData(string adUnitId, string errorString)
		{
			this.adUnitId = adUnitId;
			this.errorString = errorString;
		}
	}

	public class RewardedVideoData
	{
		public string adUnitId;
		public string networkName;
		public Dictionary<string, object> networkData;
		public string currencyType;
		public float amount;

		public RewardedVideoData(string adUnitId, string networkName, Dictionary<string, object> networkData, string currencyType, float amount)
		{
			this.adUnitId = adUnitId;
			this.networkName = networkName;
			this.networkData = networkData;
			this.currencyType = currencyType;
			this.amount = amount;
		}
	}

	// Banners
	public static event Action<AdInfoData> onAdLoadedEvent;
	public static event Action<AdInfoData> onAdFailedEvent;
	public static event Action<AdInfoData> onAdClickedEvent;
	public static event Action<AdInfoData> onAdExpandedEvent;
	public static event Action<AdInfoData> onAdCollapsedEvent;

	// Interstitials
	public static event Action<AdInfoData> onInterstitialLoadedEvent;
	public static event Action<AdInfoData> onInterstitialFailedEvent;
	public static event Action<AdInfoData> onInterstitialDismissedEvent;
	public static event Action<AdInfoData> onInterstitialExpiredEvent;
	public static event Action<AdInfoData> onInterstitialShownEvent;
	public static event Action<AdInfoData> onInterstitialClickedEvent;

	// Rewarded videos
	public static event Action<RewardedVideoData> onRewardedVideoLoadedEvent;
	public static event Action<RewardedVideoData> onRewardedVideoFailedEvent;
	public static event Action<RewardedVideoData> onRewardedVideoExpiredEvent;
	public static event Action<RewardedVideoData> onRewardedVideoShownEvent;
	public static event Action<RewardedVideoData> onRewardedVideoFailedToPlayEvent;
	public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;
	public static event Action<RewardedVideoData> onRewardedVideoClosedEvent;

	private static MoPubManager s_instance;
	private readonly Queue<Action> _pending = new Queue<Action>();

	internal static void RaiseAdFailed(AdInfoData data)
	{
		Enqueue(() => { if (onAdFailedEvent != null) onAdFailedEvent(data); });
	}

	internal static void RaiseInterstitialFailed(AdInfoData data)
	{
		Enqueue(() => { if (onInterstitialFailedEvent != null) onInterstitialFailedEvent(data); });
	}

	internal static void RaiseRewardedVideoFailed(RewardedVideoData data)
	{
		Enqueue(() => { if (onRewardedVideoFailedEvent != null) onRewardedVideoFailedEvent(data); });
	}

	internal static void RaiseRewardedVideoFailedToPlay(RewardedVideoData data)
	{
		Enqueue(() => { if (onRewardedVideoFailedToPlayEvent != null) onRewardedVideoFailedToPlayEvent(data); });
	}

	/// <summary>
	/// Keeps an event for the next frame; the handlers are read when it is raised.
	/// </summary>
	private static void Enqueue(Action raise)
	{
		if (s_instance == null)
		{
			var host = new GameObject("MoPubManager");
			DontDestroyOnLoad(host);
			s_instance = host.AddComponent<MoPubManager>();
		}
		s_instance._pending.Enqueue(raise);
	}

	void Update()
	{
		int count = _pending.Count;
		for (int i = 0; i < count; i++)
			_pending.Dequeue()();
	}
}
