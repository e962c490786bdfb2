/*
 * Implements the advertising interface without any ad network. Loaded and can-show queries answer
 * true, and loading queries answer false. Show, hide and prepare calls log a message and then fire
 * the matching events synchronously with null event data. Listener storage is created only by
 * Start or ResetListeners, so one of them must run before any listener is added or any event
 * fires. Analytics registration is accepted and ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;

namespace BrataRen.Framework.Services.Advertising
{
    public class DummyAdAdapter : IAdvertising, IProvider, IHasOPDependency<IAnalyticsService>, IService
    {
        /// <summary>
        /// Persistent listeners, kept until RemoveListener. ResetListeners gives every AdEvent
        /// value an empty list.
        /// </summary>
        private Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>> _listeners;
        /// <summary>
        /// Single-fire listeners, each run once and then dropped on the next fire of its event.
        /// </summary>
        private Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>> _oneTimeListeners;

        private readonly string _prefix = "[DummyAdAdapter] ";

        /// <summary>
        /// Takes IComparable&lt;string&gt; so plain strings can be passed, and appends them after
        /// the prefix.
        /// </summary>
        private void Log(IComparable<string> toPrint)
        {
            UnityEngine.Debug.Log (_prefix + toPrint);
        }

        public void Awake()
        {
			
        }

		public void Start()
		{
			ResetListeners();
		}
       
        public void Destroy()
        {
			
        }

        private void OnAdSettingChange()
        {
        }

        public void EnableRewardedVideo()
        {
            Log("Enabling rewarded video!");
        }

        public void PrepareRewardedVideo(string infoId)
        {
            Log("Preparing rewarded video!");
        }

        public bool CanShowRewardedVideo(string infoId)
        {
            return true;
        }

        public void ShowRewardedVideo(string infoId, bool reloadAfterDismiss = false)
        {
            // Events fire in shown, dismissed, reward order, so reward listeners run after
            // dismissal handlers.
            Log("Showing rewarded video!");
            //Fire events for debugging
            FireListeners(AdEvent.REWARDED_SHOWN, null);
            FireListeners(AdEvent.REWARDED_DISMISSED, null);
            FireListeners(AdEvent.REWARDED_REWARD_RECEIVED, null);
        }

        public bool IsRewardedVideoLoaded(string infoId)
        {
            return true;
        }

        public bool IsRewardedVideoLoading(string infoId)
        {
            return false;
        }

        public void ShowBanner()
        {
            Log("Showing banner");
            FireListeners(AdEvent.BANNER_SHOWN, null);
        }

        public void HideBanner()
        {
            Log("Hiding banner");
            FireListeners(AdEvent.BANNER_DISMISSED, null);
        }

        public bool IsBannerShown()
        {
            // Reports true even after HideBanner.
            return true;
        }

        public void SetBannerPosition(BannerPosition bannerPosition)
        {
            Log("Banner position is set to: " + bannerPosition);
        }

		public bool CanShowInterstitial(string infoId)
		{
			return true;
		}

		public void ShowInterstitial(string infoId, bool reloadAfterDismiss = false)
        {
            Log("Showing interstitial of type: " + infoId);
            FireListeners(AdEvent.INTERSTITIAL_SHOWN, null);
            FireListeners(AdEvent.INTERSTITIAL_DISMISSED, null);
        }

		public void PrepareInterstitial(string infoId)
        {
            Log("Preparing interstitial of type: " + infoId);
            FireListeners(AdEvent.INTERSTITIAL_LOADED, null);
        }

        public bool IsInterstitialLoaded(string infoId)
        {
            return true;
        }

        public bool IsInterstitialLoading(string infoId)
        {
            return false;
        }

        #region public listeners
        public void ResetListeners()
        {
            _listeners = new Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>>();
            _oneTimeListeners = new Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>>();

            // Every enum value gets entries, so AddListener, RemoveListener and FireListeners
            // never meet a missing key once this has run. Calling it again drops every registered
            // listener.
            foreach (AdEvent e in Enum.GetValues(typeof(AdEvent)))
            {
                _listeners[e] = new List<Action<AdEvent, AdEventData>>();
                _oneTimeListeners[e] = new Queue<Action<AdEvent, AdEventData>>();
            }
        }

        public void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false)
        {
            if (singleFire)
            {
                // Single-fire callbacks can't be taken back, because RemoveListener only touches
                // the persistent lists.
                _oneTimeListeners[eventType].Enqueue(callBack);
            }
            else
            {
                _listeners[eventType].Add(callBack);
            }
        }

        public void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack)
        {
            _listeners[eventType].Remove(callBack);
        }

        private void FireListeners(AdEvent eventType, AdEventData eventData)
        {
            // Single-fire listeners run before persistent ones. The loop rechecks the count, so a
            // single-fire listener added for the same event from inside a callback runs during
            // this same fire.
            while (_oneTimeListeners[eventType].Count > 0)
            {
                _oneTimeListeners[eventType].Dequeue().Invoke(eventType, eventData);
            }

            // Persistent listeners run from a snapshot, so adding or removing one for the same
            // event from inside a callback takes effect on the next fire.
            foreach (Action<AdEvent, AdEventData> a in new List<Action<AdEvent, AdEventData>>(_listeners[eventType]))
            {
                a.Invoke(eventType, eventData);
            }
        }
        #endregion

        #region IHasOPDependency implementation

        public void RegisterProvider (IAnalyticsService provider)
        {
            // The provider is not stored, so no analytics events are sent.
            Debug.Log ("[DummyAdAdapter] Analytics disabled for editor!");
        }

        #endregion
    }
}
