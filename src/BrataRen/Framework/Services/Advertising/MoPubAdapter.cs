/*
 * Adapts the MoPub SDK to the framework's advertising service, covering banners, interstitials and
 * rewarded videos. Callers pass logical info ids, which AdUnitIDStore turns into SDK ad unit ids;
 * SDK callbacks arrive keyed by ad unit id and are mapped back to info ids to update per-id loaded
 * and loading flags. The order of calls is constructor, then Awake (creates the state and
 * subscribes to SDK events), then Start (loads plugins and preloads ads). Banner commands run
 * through a queue that pauses while a banner creation awaits its SDK callback. Each SDK callback
 * fires this adapter's own one-time and persistent listeners, and several also report to analytics
 * through AdUtility.
 */
using BrataRen.Framework.Logger;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.Advertising
{
	/// <summary>
	/// All loaded and loading state is keyed by the info id the store returns, not by the SDK ad
	/// unit id, so every public entry point resolves the caller's id first.
	/// </summary>
	public class MoPubAdapter : IAdvertising, IProvider, IHasOPDependency<IAnalyticsService>, IService
	{
		/// <summary>
		/// Only ShowBanner, CanShowInterstitial and ShowInterstitial read this flag; hiding or
		/// destroying banners and every rewarded video call ignore it.
		/// </summary>
		private bool _adsEnabled = true;

		private AdUtility _adUtility;
		private AdUnitIDStore _adUnitIdStore;
		/// <summary>
		/// Read only when a banner is created, so a position set while a banner exists takes effect
		/// only after it is destroyed and created again.
		/// </summary>
		private MoPubAdPosition bannerPosition = MoPubAdPosition.TopCenter;

		/// <summary>
		/// The visibility last requested by a show or hide command that has run, not one the SDK
		/// confirmed; BannerReady uses it to hide again a banner that loaded after a hide was
		/// requested.
		/// </summary>
		private bool _bannerVisible;

		/// <summary>
		/// Set true by the SDK loaded callbacks and false on failure, close, dismissal or expiry; a
		/// missing key reads as not loaded.
		/// </summary>
		private Dictionary<string, bool> _interstitialLoaded;
		private Dictionary<string, bool> _rewardedVideoLoaded;

		/// <summary>
		/// True from the moment a request is sent until the loaded or failed callback arrives,
		/// which stops a second request for the same id while one is in flight.
		/// </summary>
		private Dictionary<string, bool> _interstitialLoading;
		private Dictionary<string, bool> _rewardedVideoLoading;

		/// <summary>
		/// _bannerExists stops a second createBanner call. _bannerLock is set when createBanner is
		/// issued and cleared by BannerReady or BannerFailed, and while it is set the command queue
		/// stops draining.
		/// </summary>
		private bool _bannerExists = false;
		private bool _bannerLock = false;
		/// <summary>
		/// Holds banner commands in call order so that show and hide requests made before the SDK
		/// finishes creating a banner run after creation, not before it.
		/// </summary>
		private Queue<Action> _bannerCommandQueue;

		/// <summary>
		/// Both stay null when the constructor gets no array, and Start then skips that preload.
		/// </summary>
		private string[] _interstitialsToPreload;
		private string[] _rewardedVideosToPreload;

		private LogWriter _logWriter = GGLogger.GetLogWriter("BrataRen.MoPub.Adapter");

		public string ActiveBannerType { get; set; }

		/// <summary>
		/// Only stores configuration. Awake must run before any prepare, show or listener call,
		/// because Awake creates the dictionaries, the queue and the listener tables those calls
		/// use.
		/// </summary>
		public MoPubAdapter(List<AdUnitInfo> adUnitIds, string defaultBannerInfoId,
			bool usingRewardedVideo,
			string[] interstitialsToPreload = null,
			string[] rewardedVideosToPreload = null,
			bool testMode = false,
			List<AdUnitInfo> customTestIdList = null)
		{
			_adUtility = new AdUtility();
			_adUnitIdStore = new AdUnitIDStore(adUnitIds, testMode);

			ActiveBannerType = defaultBannerInfoId;

			if (interstitialsToPreload != null)
				_interstitialsToPreload = interstitialsToPreload;

			if (rewardedVideosToPreload != null)
				_rewardedVideosToPreload = rewardedVideosToPreload;

			// Records only whether rewarded videos are wanted; the SDK is initialized later, in
			// Start, through EnableRewardedVideo.
			_rewardedVideosEnabled = usingRewardedVideo;

			// A custom test id list given here is applied only when testMode is true, and is
			// ignored otherwise; SetCustomTestModeIdList can still apply one later.
			if (customTestIdList != null)
			{
				if (testMode)
					_adUnitIdStore.SetCustomTestModeIdList(customTestIdList);
			}
		}

		public void Awake()
		{
			_bannerCommandQueue = new Queue<Action>();
			_interstitialLoaded = new Dictionary<string, bool>();
			_rewardedVideoLoaded = new Dictionary<string, bool>();
			_interstitialLoading = new Dictionary<string, bool>();
			_rewardedVideoLoading = new Dictionary<string, bool>();

			SubscribeToMoPubListeners();
			// Creates an entry for every AdEvent value. AddListener, RemoveListener and
			// FireListeners index those tables directly, so a missing entry would throw
			// KeyNotFoundException.
			ResetListeners();

			_logWriter.Debug("MoPub Adapter awake!");
		}

		/// <summary>
		/// Plugins are loaded before any preload request is sent.
		/// </summary>
		public void Start()
		{
			LoadMoPubPlugins();

			// Preload Interstitials
			if (_interstitialsToPreload != null)
			{
				foreach (string infoId in _interstitialsToPreload)
					PrepareInterstitial(infoId);
			}

			if (_rewardedVideosEnabled)
			{
				// Initializes rewarded videos before preloading them, so PrepareRewardedVideo
				// passes its initialized check and does not report a synthetic failure.
				EnableRewardedVideo();

				if (_rewardedVideosToPreload != null)
				{
					foreach (string infoId in _rewardedVideosToPreload)
						PrepareRewardedVideo(infoId);
				}
			}

			_logWriter.Debug("MoPub Adapter initialized!");
		}

		public bool AdsEnabled
		{
			get => _adsEnabled;
			set => _adsEnabled = value;
		} 
		/// <summary>
		/// Delegates to the store, which decides which ad unit ids the lookups return.
		/// </summary>
		public bool TestMode
		{
			get => _adUnitIdStore.GetTestMode();
			set => _adUnitIdStore.SetTestMode(value);
		}

		public void SetCustomTestModeIdList(List<AdUnitInfo> testModeIdList)
			=> _adUnitIdStore.SetCustomTestModeIdList(testModeIdList);

		public void RestoreTestModeIdList()
			=> _adUnitIdStore.RestoreTestModeIdList();

		/// <summary>
		/// Unsubscribes each handler that SubscribeToMoPubListeners added; listener tables, flags
		/// and the banner queue are left as they are.
		/// </summary>
		public void Destroy()
		{
			// BANNERS
			MoPubManager.onAdLoadedEvent -= BannerReady;
			MoPubManager.onAdFailedEvent -= BannerFailed;
			MoPubManager.onAdCollapsedEvent -= BannerCollapsed;
			MoPubManager.onAdClickedEvent -= BannerClicked;
			// An expanded banner is handled as a click: it is tracked as "click" and fires
			// BANNER_CLICKED.
			MoPubManager.onAdExpandedEvent -= BannerClicked;

			MoPubManager.onInterstitialLoadedEvent -= InterstitialReady;
			MoPubManager.onInterstitialDismissedEvent -= InterstitialDismissed;
			MoPubManager.onInterstitialFailedEvent -= InterstitialFailed;
			MoPubManager.onInterstitialShownEvent -= InterstitialShown;
			MoPubManager.onInterstitialExpiredEvent -= InterstitialExpired;
			MoPubManager.onInterstitialClickedEvent -= InterstitialClicked;

			MoPubManager.onRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlay;
			MoPubManager.onRewardedVideoFailedEvent -= OnRewardedVideoFailed;
			MoPubManager.onRewardedVideoLoadedEvent -= OnRewardedVideoReady;
			MoPubManager.onRewardedVideoClosedEvent -= OnRewardedVideoClosed;
			MoPubManager.onRewardedVideoShownEvent -= OnRewardedVideoShown;
			MoPubManager.onRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedReward;
			MoPubManager.onRewardedVideoExpiredEvent -= OnRewardedExpired;
		}

		private void SubscribeToMoPubListeners()
		{
			// BANNERS
			MoPubManager.onAdLoadedEvent += BannerReady;
			MoPubManager.onAdFailedEvent += BannerFailed;
			MoPubManager.onAdCollapsedEvent += BannerCollapsed;
			MoPubManager.onAdClickedEvent += BannerClicked;
			// Expansion and click share one handler, so both count as clicks.
			MoPubManager.onAdExpandedEvent += BannerClicked;

			// INTERSTITIAL ADS
			MoPubManager.onInterstitialLoadedEvent += InterstitialReady;
			MoPubManager.onInterstitialDismissedEvent += InterstitialDismissed;
			MoPubManager.onInterstitialFailedEvent += InterstitialFailed;
			MoPubManager.onInterstitialShownEvent += InterstitialShown;
			MoPubManager.onInterstitialExpiredEvent += InterstitialExpired;
			MoPubManager.onInterstitialClickedEvent += InterstitialClicked;

			// REWARDED VIDEOS
			MoPubManager.onRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlay;
			MoPubManager.onRewardedVideoFailedEvent += OnRewardedVideoFailed;
			MoPubManager.onRewardedVideoLoadedEvent += OnRewardedVideoReady;
			MoPubManager.onRewardedVideoClosedEvent += OnRewardedVideoClosed;
			MoPubManager.onRewardedVideoShownEvent += OnRewardedVideoShown;
			MoPubManager.onRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedReward;
			MoPubManager.onRewardedVideoExpiredEvent += OnRewardedExpired;
		}

		#region General Methods

		/// <summary>
		/// Loads the SDK plugins for each ad type only when the store holds at least one ad unit id
		/// of that type, so a type with no ids makes no SDK call.
		/// </summary>
		private void LoadMoPubPlugins()
		{
			// Load Banner Plugins
			var bannerAdUnitIds = _adUnitIdStore.GetAllAdUnitIds(AdType.BANNER);
			if (bannerAdUnitIds.Length > 0)
			{
				MoPub.loadBannerPluginsForAdUnits(bannerAdUnitIds);
				_logWriter.Debug("Loading Banner Plugins with " + bannerAdUnitIds.Length + " ad unit id.");
			}

			// Load Interstital Plugins
			var interstistialAdUnitIds = _adUnitIdStore.GetAllAdUnitIds(AdType.INTERSTITIAL);
			if (interstistialAdUnitIds.Length > 0)
			{
				MoPub.loadInterstitialPluginsForAdUnits(interstistialAdUnitIds);
				_logWriter.Debug("Loading Interstitial Plugins with " + interstistialAdUnitIds.Length + " ad unit id.");
			}

			// Load Rewarded Video Plugins
			var rewardedVideoAdUnitIds = _adUnitIdStore.GetAllAdUnitIds(AdType.REWARDED_VIDEO);
			if (rewardedVideoAdUnitIds.Length > 0)
			{
				MoPub.loadRewardedVideoPluginsForAdUnits(rewardedVideoAdUnitIds);
				_logWriter.Debug("Loading Rewarded Video Plugins with " + rewardedVideoAdUnitIds.Length + " ad unit id.");
			}

			_logWriter.Debug("MoPub Plugins loaded.");
		}

		/// <summary>
		/// Resolves an info id to its store entry, or null. Every public method that takes an info
		/// id goes through here or through GetAbsoluteInfoId.
		/// </summary>
		private AdUnitInfo GetAdUnitInfo(string infoId)
		{
			bool foundMatch = false;
			// foundMatch is passed by ref and set when the store has an entry for the id; the
			// warning is logged only when there is no entry at all (an entry that yields null,
			// such as one with an empty ad unit id, is not warned about).
			AdUnitInfo info = _adUnitIdStore.GetAdUnitInfo(infoId, ref foundMatch);
			if (info == null && !foundMatch)
				_logWriter.Warning("This Info Id (" + infoId + ") is not registered to AdUnitIDStore. Please check your code!");
			return info;
		}

		/// <summary>
		/// Normalizes an id to the infoId of its store entry. An unregistered id comes back
		/// unchanged after the warning, so the flag lookups that use it find no key and return
		/// false.
		/// </summary>
		private string GetAbsoluteInfoId(string infoId)
		{
			var info = GetAdUnitInfo(infoId);
			return info == null ? infoId : info.infoId;
		}
		#endregion

		#region Rewarded Videos

		/// <summary>
		/// Set once by EnableRewardedVideo and never cleared in this class.
		/// </summary>
		public bool RewardedVideosInitialized { get; private set; }

		private bool _rewardedVideosEnabled;
		/// <summary>
		/// One flag shared by all rewarded ids. It is set by the latest ShowRewardedVideo call and
		/// cleared by the delayed reload in OnRewardedVideoClosed.
		/// </summary>
		private bool _loadRewardedVideoOnDismissed;

		/// <summary>
		/// Idempotent: the SDK is initialized at most once, and later calls only log.
		/// </summary>
		public void EnableRewardedVideo()
		{
			if (!RewardedVideosInitialized)
			{
				_logWriter.Debug("Rewarded videos enabled!");
				MoPub.initializeRewardedVideo();
				RewardedVideosInitialized = true;
			}
			else
				_logWriter.Debug("Rewarded videos already enabled!");
		}

		/// <summary>
		/// Requests a rewarded video for an info id, sending at most one SDK request per id while
		/// an earlier one is still loading.
		/// </summary>
		public void PrepareRewardedVideo(string infoId)
		{
			var info = GetAdUnitInfo(infoId);

			if (info == null)
				return;

			infoId = info.infoId;

			// Rewarded videos haven't been enabled, notify developer.
			if (!RewardedVideosInitialized)
			{
				_logWriter.Warning("Can't perform rewarded operations when rewarded videos aren't initialized!");
				// Sends a synthetic failure through the normal handler. It carries info.adUnitId
				// so the handler can map it back to the info id; network name is empty, the
				// network data and currency are null and the amount is 0. Listeners receive
				// REWARDED_FAILED.
				OnRewardedVideoFailed(new MoPubManager.RewardedVideoData(info.adUnitId, string.Empty, null, null, 0));
				return;
			}

			// A missing entry counts as not loading.
			if (!_rewardedVideoLoading.ContainsKey(infoId))
				_rewardedVideoLoading[infoId] = false;

			if (!_rewardedVideoLoading[infoId])
			{
				_logWriter.Debug("Preparing rewarded video: '" + infoId + "'!");
				MoPub.requestRewardedVideo(info.adUnitId);
				_rewardedVideoLoading[infoId] = true;
			}
			else
				_logWriter.Debug("Already loading rewarded video for ad unit: " + infoId + "! Skipping prepare request...");
		}

		/// <summary>
		/// Asks the SDK directly instead of reading _rewardedVideoLoaded, so the answer can differ
		/// from IsRewardedVideoLoaded.
		/// </summary>
		public bool CanShowRewardedVideo(string infoId)
		{
			var info = GetAdUnitInfo(infoId);
			return info != null && RewardedVideosInitialized && MoPub.hasRewardedVideo(info.adUnitId);
		}

		/// <summary>
		/// Shows a loaded rewarded video, or starts a load when it is not loaded. It is not gated
		/// by AdsEnabled.
		/// </summary>
		public void ShowRewardedVideo(string infoId, bool reloadAfterDismiss = false)
		{
			var info = GetAdUnitInfo(infoId);

			if (info == null)
				return;

			infoId = info.infoId;

			// Same logic as the prepared, can't show if there are no rewarded videos enabled
			if (!RewardedVideosInitialized)
			{
				_logWriter.Warning("Can't perform rewarded operations when rewarded videos aren't initialized!");
				OnRewardedVideoFailed(new MoPubManager.RewardedVideoData(info.adUnitId, string.Empty, null, null, 0));
				return;
			}

			if (_rewardedVideoLoaded.ContainsKey(infoId) && _rewardedVideoLoaded[infoId])
			{
				_logWriter.Debug("Showing rewarded video: '" + infoId + "'!");
				MoPub.showRewardedVideo(info.adUnitId);
				// Overwrites the shared reload flag, so with two shows before a close, the later
				// call decides whether a reload follows.
				_loadRewardedVideoOnDismissed = reloadAfterDismiss;
			}
			else if (!_rewardedVideoLoaded.ContainsKey(infoId) || !_rewardedVideoLoaded[infoId])
			{
				_logWriter.Warning("[MoPubAdapter] Can't show rewarded of type " + infoId + " as it hasn't been loaded yet, retrying the load...");
				PrepareRewardedVideo(infoId);
			}
		}

		/// <summary>
		/// Reads the local flag set by the SDK callbacks, not the SDK itself.
		/// </summary>
		public bool IsRewardedVideoLoaded(string infoId)
		{
			infoId = GetAbsoluteInfoId(infoId);
			return _rewardedVideoLoaded.ContainsKey(infoId) && _rewardedVideoLoaded[infoId];
		}

		public bool IsRewardedVideoLoading(string infoId)
		{
			infoId = GetAbsoluteInfoId(infoId);
			return _rewardedVideoLoading.ContainsKey(infoId) && _rewardedVideoLoading[infoId];
		}

		/// <summary>
		/// Maps the SDK ad unit id back to its store entry. The loaded flag turns true and the
		/// loading flag false before listeners run, so listeners querying the adapter see the new
		/// state.
		/// </summary>
		private void OnRewardedVideoReady(MoPubManager.RewardedVideoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_logWriter.Debug("Rewarded video for unit id: '" + info.infoId + "' loaded and ready!");
			_rewardedVideoLoaded[info.infoId] = true;
			_rewardedVideoLoading[info.infoId] = false;

			FireListeners(AdEvent.REWARDED_LOADED, new AdEventData(info, data.networkName, data.networkData));
		}

		private void OnRewardedVideoFailedToPlay(MoPubManager.RewardedVideoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

			// Reported to analytics as "failedToPlay". Both flags are cleared, so the next prepare
			// sends a fresh request.
			_adUtility.TrackAdEvent("failedToPlay", info.infoId, data.networkName, data.networkData);

			_logWriter.Warning("Rewarded video for unit id: '" + info.infoId + "' failed to play!");
			_rewardedVideoLoaded[info.infoId] = false;
			_rewardedVideoLoading[info.infoId] = false;

			FireListeners(AdEvent.REWARDED_FAILED_TO_PLAY, new AdEventData(info, data.networkName, data.networkData));
		}

		/// <summary>
		/// Also reached directly from PrepareRewardedVideo and ShowRewardedVideo with synthetic
		/// data when rewarded videos are not initialized.
		/// </summary>
		private void OnRewardedVideoFailed(MoPubManager.RewardedVideoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_logWriter.Debug("Rewarded video for unit id: '" + info.infoId + "' failed!");
			_rewardedVideoLoaded[info.infoId] = false;
			_rewardedVideoLoading[info.infoId] = false;

			FireListeners(AdEvent.REWARDED_FAILED, new AdEventData(info, data.networkName, data.networkData));
		}

		/// <summary>
		/// Called when a video is ended
		/// </summary>
		/// <param name="data"></param>
		private void OnRewardedVideoReceivedReward(MoPubManager.RewardedVideoData data)
		{
			// Fires REWARDED_REWARD_RECEIVED with the currency type and amount from the SDK data.
			// The loaded and loading flags are left unchanged.
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_logWriter.Debug("Rewarded video for unit id: '" + info.infoId + "' returned a reward!");

			FireListeners(AdEvent.REWARDED_REWARD_RECEIVED, new RewardReceivedEventData(info, data.networkName, data.networkData, data.currencyType, data.amount));
		}

		/// <summary>
		/// Marks the video as no longer loaded and leaves the loading flag unchanged. If the last
		/// show asked for it, a reload is requested one second later through a coroutine attached
		/// by SceneAttachment.
		/// </summary>
		private void OnRewardedVideoClosed(MoPubManager.RewardedVideoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_logWriter.Debug("Rewarded video for unit id: '" + info.infoId + "' closed!");
			_rewardedVideoLoaded[info.infoId] = false;

			FireListeners(AdEvent.REWARDED_DISMISSED, new AdEventData(info, data.networkName, data.networkData));

			if (_loadRewardedVideoOnDismissed)
				SceneAttachment.AttachCoroutine(DelayedCall(1.0f, () =>
				{
					// The shared flag is cleared only when this delayed action runs, not when the
					// close arrives.
					PrepareRewardedVideo(info.infoId);
					_loadRewardedVideoOnDismissed = false;
				}));
		}

		/// <summary>
		/// Invokes the given action on the given delay
		/// </summary>
		/// <param name="time"></param>
		/// <param name="executeAction"></param>
		/// <returns></returns>
		private IEnumerator DelayedCall(float time, Action executeAction)
		{
			var wait = new WaitForSeconds(time);
			yield return wait;
			executeAction();
		}

		private void OnRewardedVideoShown(MoPubManager.RewardedVideoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			// This log prints the ad unit id; the other handlers print the info id.
			_logWriter.Debug("Rewarded video shown for unit id: '" + info.adUnitId + "'");
			_adUtility.TrackAdEvent("impression", info.infoId, data.networkName, data.networkData);

			FireListeners(AdEvent.REWARDED_SHOWN, new AdEventData(info, data.networkName, data.networkData));
		}

		/// <summary>
		/// Marks the expired video as not loaded and requests a new one at once. The request goes
		/// out only if the loading flag for that id is false. Listeners get REWARDED_EXPIRED with a
		/// null error string.
		/// </summary>
		private void OnRewardedExpired(MoPubManager.RewardedVideoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_adUtility.TrackAdEvent("expire", info.infoId, data.networkName, data.networkData);
			_logWriter.Debug("Rewarded of type: " + info.infoId + " expired!");
			_rewardedVideoLoaded[info.infoId] = false;
			PrepareRewardedVideo(info.infoId);

			FireListeners(AdEvent.REWARDED_EXPIRED, new AdErrorEventData(info, data.networkName, data.networkData, null));
		}
		#endregion

		#region Banners

		/// <summary>
		/// Queues a create and then a show. On the first call, create issues createBanner and sets
		/// the lock, so show waits. BannerReady clears the lock and runs the show, which sets
		/// _bannerVisible to true. When a banner already exists, create only logs and show runs at
		/// once.
		/// </summary>
		public void ShowBanner()
		{
			if (_adsEnabled)
			{
				_bannerCommandQueue.Enqueue(CreateMoPubBanner);
				_bannerCommandQueue.Enqueue(ShowMoPubBanner);

				DequeueBannerOperation();
			}
		}

		/// <summary>
		/// Not gated by AdsEnabled. While a creation is pending, this hide is queued after the
		/// pending show.
		/// </summary>
		public void HideBanner()
		{
			_bannerCommandQueue.Enqueue(HideMoPubBanner);

			DequeueBannerOperation();
		}

		/// <summary>
		/// Queues a hide and then a destroy. The destroy clears _bannerExists, so the next
		/// ShowBanner creates a new banner.
		/// </summary>
		public void DestroyBanner()
		{
			_bannerCommandQueue.Enqueue(HideMoPubBanner);
			_bannerCommandQueue.Enqueue(DestroyMoPubBanner);

			DequeueBannerOperation();
		}

		public bool IsBannerShown()
		{
			return _bannerVisible;
		}

		/// <summary>
		/// Any value not listed maps to TopLeft, not to the field's initial TopCenter.
		/// </summary>
		public void SetBannerPosition(BannerPosition bannerPosition)
		{
			switch (bannerPosition)
			{
				case BannerPosition.TopLeft:
					this.bannerPosition = MoPubAdPosition.TopLeft;
					break;
				case BannerPosition.TopCenter:
					this.bannerPosition = MoPubAdPosition.TopCenter;
					break;
				case BannerPosition.TopRight:
					this.bannerPosition = MoPubAdPosition.TopRight;
					break;
				case BannerPosition.Centered:
					this.bannerPosition = MoPubAdPosition.Centered;
					break;
				case BannerPosition.BottomLeft:
					this.bannerPosition = MoPubAdPosition.BottomLeft;
					break;
				case BannerPosition.BottomCenter:
					this.bannerPosition = MoPubAdPosition.BottomCenter;
					break;
				case BannerPosition.BottomRight:
					this.bannerPosition = MoPubAdPosition.BottomRight;
					break;
				default:
					this.bannerPosition = MoPubAdPosition.TopLeft;
					break;
			}
		}

		/// <summary>
		/// Drains the queue recursively, one command per call, and stops as soon as a command sets
		/// _bannerLock. The rest waits for BannerReady or BannerFailed to call here again.
		/// </summary>
		private void DequeueBannerOperation()
		{
			if (_bannerCommandQueue != null && _bannerCommandQueue.Count > 0 && !_bannerLock)
			{
				_bannerCommandQueue.Dequeue().Invoke();
				DequeueBannerOperation();
			}
		}

		/// <summary>
		/// With no banner type set, this returns without setting the lock, so the commands queued
		/// after it still run at once.
		/// </summary>
		private void CreateMoPubBanner()
		{
			if (ActiveBannerType == null)
			{
				_logWriter.Critical("Trying to display a banner without setting the banner type! Please set MoPubAdapter.ActiveBannerType to the banner unit ID you wish to use!");
				return;
			}

			var adUnit = GetAdUnitInfo(ActiveBannerType);

			if (adUnit == null)
				return;

			// The lock is set only when createBanner is actually called, because only then does a
			// ready or failed callback come back to release it.
			if (!_bannerExists)
			{
				MoPub.createBanner(adUnit.adUnitId, bannerPosition);
				_bannerExists = true;
				_bannerLock = true;
			}
			else
				_logWriter.Warning("Trying to create a banner when one already exists! Ignoring request...");
		}

		/// <summary>
		/// Resolves the unit from the current ActiveBannerType, not from the type the banner was
		/// created with.
		/// </summary>
		private void DestroyMoPubBanner()
		{

			var adUnit = GetAdUnitInfo(ActiveBannerType);

			if (adUnit == null)
				return;

			MoPub.destroyBanner(adUnit.adUnitId);
			_bannerExists = false;
		}

		private void ShowMoPubBanner()
		{
			var adUnit = GetAdUnitInfo(ActiveBannerType);

			if (adUnit == null)
				return;

			// The flag is set before the SDK call, and BannerReady reads it.
			_bannerVisible = true;
			MoPub.showBanner(adUnit.adUnitId, true);
		}

		private void HideMoPubBanner()
		{
			var adUnit = GetAdUnitInfo(ActiveBannerType);

			if (adUnit == null)
				return;

			_bannerVisible = false;
			MoPub.showBanner(adUnit.adUnitId, false);
		}

		/// <summary>
		/// Trace for ShowBanner followed by HideBanner before the load: the queue holds show and
		/// hide. This handler drains both, which leaves _bannerVisible false, so HideBanner runs
		/// again and no impression is tracked. Without the hide, the show leaves the flag true and
		/// an impression is tracked.
		/// </summary>
		private void BannerReady(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

			FireListeners(AdEvent.BANNER_SHOWN, new AdBannerShownEventData(info, data.networkName, data.networkData, data.width, data.height));

			_bannerLock = false;

			DequeueBannerOperation();

			if (!_bannerVisible)
			{
				_logWriter.Warning("Banner tried to be loaded. Banner wanted to be remain hidden by the developer. So gonna hide again.");
				HideBanner();
			}
			else
				_adUtility.TrackAdEvent("impression", info.infoId, data.networkName, data.networkData);
		}

		/// <summary>
		/// Releases the lock and drains the queue, so the queued show still runs. _bannerExists
		/// stays true here, so a later ShowBanner does not call createBanner again.
		/// </summary>
		private void BannerFailed(MoPubManager.AdInfoData data)
		{
			_logWriter.Warning("Banner failed to load!");
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

			FireListeners(AdEvent.BANNER_FAILED, new AdErrorEventData(info, data.networkName, data.networkData, data.errorString));

			_bannerLock = false;

			DequeueBannerOperation();
		}

		/// <summary>
		/// Only fires BANNER_DISMISSED; the visibility and existence flags are left unchanged.
		/// </summary>
		private void BannerCollapsed(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

			FireListeners(AdEvent.BANNER_DISMISSED, new AdEventData(info, data.networkName, data.networkData));
		}

		private void BannerClicked(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_adUtility.TrackAdEvent("click", info.infoId, data.networkName, data.networkData);
			_logWriter.Debug("Banner clicked for unit id: '" + info.infoId + "' with network name: " + data.networkName);

			FireListeners(AdEvent.BANNER_CLICKED, new AdEventData(info, data.networkName, data.networkData));
		}

		#endregion

		#region Interstitials

		/// <summary>
		/// One flag shared by all interstitial ids. It is set by the latest ShowInterstitial call
		/// and cleared once InterstitialDismissed or ResetInterstitial acts on it.
		/// </summary>
		private bool _loadInterstitialOnDismissed;

		/// <summary>
		/// Reads the local loaded flag and AdsEnabled, unlike CanShowRewardedVideo, which asks the
		/// SDK.
		/// </summary>
		public bool CanShowInterstitial(string infoId)
		{
			infoId = GetAbsoluteInfoId(infoId);
			return _adsEnabled && _interstitialLoaded.ContainsKey(infoId) && _interstitialLoaded[infoId];
		}

		/// <summary>
		/// When ads are disabled and the interstitial is loaded, neither branch runs and the call
		/// does nothing. When it is not loaded, a load is requested whether or not ads are enabled.
		/// </summary>
		public void ShowInterstitial(string infoId, bool reloadAfterDismiss = false)
		{
			var info = GetAdUnitInfo(infoId);

			if (info == null)
				return;

			infoId = info.infoId;

			if (_adsEnabled && _interstitialLoaded.ContainsKey(infoId) && _interstitialLoaded[infoId])
			{
				_logWriter.Debug("Showing interstital of type: " + infoId);
				MoPub.showInterstitialAd(info.adUnitId);
				_loadInterstitialOnDismissed = reloadAfterDismiss;
			}
			else if (!_interstitialLoaded.ContainsKey(infoId) || !_interstitialLoaded[infoId])
			{
				_logWriter.Warning("Can't show interstitial of type " + infoId + " as it hasn't been loaded yet, retrying the load...");
				PrepareInterstitial(infoId);
			}
		}

		/// <summary>
		/// Requests an interstitial for an info id, sending at most one SDK request per id while an
		/// earlier one is still in flight. This method is not gated by AdsEnabled.
		/// </summary>
		public void PrepareInterstitial(string infoId)
		{
			var info = GetAdUnitInfo(infoId);

			if (info == null)
				return;

			infoId = info.infoId;

			if (!_interstitialLoading.ContainsKey(infoId))
				_interstitialLoading[infoId] = false;

			if (!_interstitialLoading[infoId])
			{
				_logWriter.Debug("Loading interstitial: " + infoId);
				MoPub.requestInterstitialAd(info.adUnitId);
				_interstitialLoading[infoId] = true;
			}
			else
				_logWriter.Debug("Already loading interstitial for type: " + infoId + ", skipping prepare request...");
		}

		/// <summary>
		/// Clears the loaded flag for an id and runs the reload that the last ShowInterstitial
		/// asked for, without waiting for a dismissal callback.
		/// </summary>
		public void ResetInterstitial(string infoId)
		{
			var info = GetAdUnitInfo(infoId);

			if (info == null)
				return;

			infoId = info.infoId;

			// A missing entry counts as not loading, as in PrepareInterstitial. Nothing changes
			// while a load is in flight.
			if (!_interstitialLoading.ContainsKey(infoId) || !_interstitialLoading[infoId])
			{
				_interstitialLoaded[infoId] = false;
				if (_loadInterstitialOnDismissed)
				{
					PrepareInterstitial(info.infoId);
					_loadInterstitialOnDismissed = false;
				}
			}
		}

		/// <summary>
		/// Returns false for an unknown id or an id never loaded.
		/// </summary>
		public bool IsInterstitialLoaded(string infoId)
		{
			infoId = GetAbsoluteInfoId(infoId);
			return _interstitialLoaded.ContainsKey(infoId) && _interstitialLoaded[infoId];
		}

		public bool IsInterstitialLoading(string infoId)
		{
			infoId = GetAbsoluteInfoId(infoId);
			return _interstitialLoading.ContainsKey(infoId) && _interstitialLoading[infoId];
		}

		/// <summary>
		/// Clears both flags, so a later prepare can send a fresh request; no retry is started
		/// here.
		/// </summary>
		private void InterstitialFailed(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_logWriter.Warning("Failed to load interstitial of type: " + info.infoId + " error: " + data.errorString);
			_interstitialLoaded[info.infoId] = false;
			_interstitialLoading[info.infoId] = false;

			FireListeners(AdEvent.INTERSTITIAL_FAILED, new AdErrorEventData(info, data.networkName, data.networkData, data.errorString));
		}

		private void InterstitialShown(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			// Reported to analytics as "impression"; the loaded flag is cleared later, on
			// dismissal.
			_adUtility.TrackAdEvent("impression", info.infoId, data.networkName, data.networkData);

			FireListeners(AdEvent.INTERSTITIAL_SHOWN, new AdEventData(info, data.networkName, data.networkData));
		}

		/// <summary>
		/// Marks the interstitial as not loaded and requests a new one at once, before listeners
		/// get INTERSTITIAL_EXPIRED.
		/// </summary>
		private void InterstitialExpired(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_logWriter.Warning("Interstitial of type: " + info.infoId + " expired!");
			_interstitialLoaded[info.infoId] = false;
			PrepareInterstitial(info.infoId);

			FireListeners(AdEvent.INTERSTITIAL_EXPIRED, new AdErrorEventData(info, data.networkName, data.networkData, data.errorString));
		}

		/// <summary>
		/// The reload is requested before listeners run, so a listener that calls
		/// IsInterstitialLoading for this id sees true whenever a reload was asked for.
		/// </summary>
		private void InterstitialDismissed(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

			_logWriter.Debug("Interstitial of type " + info.infoId + " dismissed!");

			_interstitialLoaded[info.infoId] = false;
			if (_loadInterstitialOnDismissed)
			{
				PrepareInterstitial(info.infoId);
				_loadInterstitialOnDismissed = false;
			}

			FireListeners(AdEvent.INTERSTITIAL_DISMISSED, new AdEventData(info, data.networkName, data.networkData));
		}

		/// <summary>
		/// Turns loaded on and loading off before INTERSTITIAL_LOADED fires, so CanShowInterstitial
		/// is true inside the listener when ads are enabled.
		/// </summary>
		private void InterstitialReady(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_logWriter.Debug("Interstitial of type '" + info.infoId + "' loaded and ready!");

			_interstitialLoaded[info.infoId] = true;
			_interstitialLoading[info.infoId] = false;

			FireListeners(AdEvent.INTERSTITIAL_LOADED, new AdEventData(info, data.networkName, data.networkData));
		}

		private void InterstitialClicked(MoPubManager.AdInfoData data)
		{
			var info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
			_adUtility.TrackAdEvent("click", info.infoId, data.networkName, data.networkData);
			_logWriter.Debug("Interstitial of type " + info.infoId + " clicked!");

			FireListeners(AdEvent.INTERSTITIAL_CLICKED, new AdEventData(info, data.networkName, data.networkData));
		}

		#endregion

		#region Event Invokers

		/// <summary>
		/// Persistent listeners stay for every fire of their event. One-time listeners are queued
		/// and drained at the next fire of their event.
		/// </summary>
		private Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>> _listeners;
		private Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>> _oneTimeListeners;

		/// <summary>
		/// Replaces both tables with empty ones for every AdEvent value, which drops every
		/// registered listener.
		/// </summary>
		public void ResetListeners()
		{
			_listeners = new Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>>();
			_oneTimeListeners = new Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>>();

			foreach (AdEvent eventType in Enum.GetValues(typeof(AdEvent)))
			{
				_listeners[eventType] = new List<Action<AdEvent, AdEventData>>();
				_oneTimeListeners[eventType] = new Queue<Action<AdEvent, AdEventData>>();
			}
		}

		/// <summary>
		/// Ignores a callback already registered in the same table. The two tables are separate, so
		/// one callback can be both persistent and one-time for the same event.
		/// </summary>
		public void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false)
		{
			if (!singleFire)
			{
				if (!_listeners[eventType].Contains(callBack))
					_listeners[eventType].Add(callBack);
			}
			else
			{
				if (!_oneTimeListeners[eventType].Contains(callBack))
					_oneTimeListeners[eventType].Enqueue(callBack);
			}
		}

		/// <summary>
		/// Removes only persistent listeners. A one-time listener stays until its event fires or
		/// ResetListeners runs.
		/// </summary>
		public void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack)
		{
			if (_listeners[eventType].Contains(callBack))
				_listeners[eventType].Remove(callBack);
		}

		/// <summary>
		/// One-time listeners run first, in the order they were added, and each is removed before
		/// it runs. One added for the same event during this loop is invoked in this same fire.
		/// </summary>
		private void FireListeners(AdEvent eventType, AdEventData eventData)
		{
			_logWriter.Debug("Firing " + eventType + " event!");

			while (_oneTimeListeners[eventType].Count > 0)
				_oneTimeListeners[eventType].Dequeue().Invoke(eventType, eventData);

			// Persistent listeners run from a snapshot, so adding or removing one for the same
			// event from inside a callback takes effect on the next fire.
			foreach (Action<AdEvent, AdEventData> callBack in new List<Action<AdEvent, AdEventData>>(_listeners[eventType]))
				callBack.Invoke(eventType, eventData);
		}
		#endregion

		#region AdUtilities

		/// <summary>
		/// Hands the analytics provider to AdUtility, which the TrackAdEvent calls in this class go
		/// through.
		/// </summary>
		public void RegisterProvider(IAnalyticsService provider) => _adUtility.RegisterProvider(provider);

		/// <summary>
		/// Passed to AdUtility as is.
		/// </summary>
		public void SetExtraAnalyticParameters(Dictionary<string, string> parameters) => _adUtility.SetExtraAnalyticParameters(parameters);

		#endregion
	}
}
