/*
 * Acts as one facade over a configurable game backend. Start reads feature flags from the
 * "Context_GameBackend" context and asks a factory per feature for an adapter, keyed by the chosen
 * adapter name or by null for a default. It then authenticates. Persistency and player-profile
 * calls are forwarded only after checking that the adapter exists and the player is signed in, and
 * failures go to onError instead of being thrown. Sub-service properties throw when their adapter
 * is null, while the Get... methods return null when the feature flag is off. Listeners registered
 * per event fire after authentication succeeds or fails.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.GameBackend.Authentication;
using BrataRen.Framework.Services.GameBackend.GameAction;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.GameBackend.PlayerProfile;
using BrataRen.Framework.Services.GameBackend.PushNotification;
using BrataRen.Framework.Services.GameBackend.Common;
using BrataRen.Framework.Services.GameBackend.Social;
using BrataRen.Framework.Services.GameBackend.SpecialOffers;
using UnityEngine;


namespace BrataRen.Framework.Services.GameBackend
{
	/// <summary>
	/// Implements several backend interfaces itself and delegates each one to the matching adapter
	/// field, so callers can use a single object for authentication, persisted data, player profile
	/// and special offers.
	/// </summary>
	public class GameBackendService : IGameBackendService, IProvider, IAuthentication, IPersistedDatabase, IPlayerProfile, ISpecialOfferService, IService
	{
		/// <summary>
		/// Built in Start whatever the flags say. It is null only before Start or after Destroy,
		/// and IsAuthenticated reads false in that state.
		/// </summary>
		private IAuthentication _authenticationAdapter;
		private IPersistedDatabase _persistedDatabaseAdapter;
		private ISocial _socialManager;
		private IPlayerProfile _playerProfileAdapter;
		private ISpecialOfferService _specialOfferService;
		private ILiveEventBackendService _liveEventBackendService;
		private ICommonBackendSubService _commonBackendSubService;
		private IGameAction _gameActionService;
		private IPushNotification _pushNotificationService;
		/// <summary>
		/// Raw context value, cast to string at every use, so the context must hold a string or
		/// nothing. When it is null, most factories are passed null to get their default adapter,
		/// but game action and push notification get no adapter at all.
		/// </summary>
		private object _chosenAdapter;
		/// <summary>
		/// Each flag is false when its context key is missing. Start and the enable helpers set
		/// them, and the Get... methods and GetLeaderboard read them.
		/// </summary>
		private bool _leaderboardIsEnabled;
		private bool _playerProfileIsEnabled;
		private bool _specialOfferServiceIsEnabled;
		private bool _socialServiceIsEnabled;
		private string _socialServiceType;
		private bool _liveEventBackendServiceEnabled;
		private bool _commonBackendSubServiceEnabled;
		private bool _gameActionServiceIsEnabled;
		private bool _pushNotificationServiceIsEnabled;
		/// <summary>
		/// Static, so it is shared by every instance. GetLogger creates it on first use.
		/// </summary>
		private static LogWriter _logWriter;
		
		
		/// <summary>
		/// One list of callbacks per event. AddListener creates a key only when it is first needed.
		/// </summary>
		private readonly Dictionary<GameBackendServiceEvent, List<Action>> _listeners = new Dictionary<GameBackendServiceEvent, List<Action>>();
		
		
		public GameBackendService ()
		{
		}

		/// <summary>
		/// Throws rather than returning null, unlike GetLiveEventBackendService. It also throws
		/// when live events are disabled, because the field then stays null.
		/// </summary>
		public ILiveEventBackendService LiveEventService
		{
			get
			{
				if (_liveEventBackendService == null)
					throw new GameBackendServiceException ("LiveEventBackentService is not ready. Try again later.");

				return _liveEventBackendService;
			}
		}

		public ICommonBackendSubService CommonBackendSubService
		{
			get
			{
				if (_commonBackendSubService == null)
					throw new GameBackendServiceException ("CommonBackendSubService is not ready. Try again later.");

				return _commonBackendSubService;
			}
		}

		/// <summary>
		/// Provides required methods for game actions service (Click benefit, post ad benefit)
		/// </summary>
		public IGameAction GameActionService
		{
			get
			{
				if (_gameActionService == null)
					throw new GameBackendServiceException ("GameActionService is not ready. Try again later.");

				return _gameActionService;
			}
		}

		public IPushNotification PushNotificationService
		{
			get
			{
				if (_pushNotificationService == null)
					throw new GameBackendServiceException ("PushNotificationService is not ready. Try again later.");

				return _pushNotificationService;
			}
		}

		/// <summary>
		/// Delegates to GameBackendServiceUtils and does not depend on whether Start has run.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				return GameBackendServiceUtils.IsAvailable ();
			}
		}

		/// <summary>
		/// All setup happens in Start, so nothing here may rely on the adapters.
		/// </summary>
		public void Awake ()
		{
			// Empty
		}
	
		public void Start ()
		{
			Log ("GameBackendService Unity SDK version: 0.15.0");
			Log ("GameSparks Unity SDK version: " + GameSparks.Core.GS.Version);

			// Read first because every factory call below and in the enable helpers takes this
			// name.
			_chosenAdapter = Context.Context.GetInstance().GetData("Context_GameBackend", "gameBackendAdapter");

			object isPersistencyEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_PERSISTENCY");
			// A missing key counts as disabled. A stored value that is not a bool would fail on
			// the unboxing cast.
			bool persistencyEnabled = isPersistencyEnabled != null && (bool)isPersistencyEnabled;

			//Leaderboard
			object leaderboardEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_LEADERBOARD");
			_leaderboardIsEnabled = leaderboardEnabled != null && (bool)leaderboardEnabled;

			object playerProfileEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_PLAYER_PROFILE");
			_playerProfileIsEnabled = playerProfileEnabled != null && (bool)playerProfileEnabled;

			//SpecialOfferService
			object enableSpecialOfferService = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_SPECIAL_OFFER_SERVICE");
			_specialOfferServiceIsEnabled = enableSpecialOfferService != null && (bool)enableSpecialOfferService;

			//Social
			object enableSocialService = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_SOCIAL_SERVICE");
			_socialServiceIsEnabled = enableSocialService != null && (bool)enableSocialService;

			if (_socialServiceIsEnabled) {
				// Read only when social is enabled. The key must then be present, because ToString
				// is called on the returned value directly.
				_socialServiceType = Context.Context.GetInstance().GetData("Context_GameBackend", "SOCIAL_SERVICE_TYPE").ToString();
			}

			// Authentication module is always enabled
			Log ("Enabling Authentication adapter");
			if (persistencyEnabled) {
				Log ("Enabling Persistency adapter");
			}
			if (_leaderboardIsEnabled) {
				Log ("Enabling Leaderboard adapter");
			}
			if (_playerProfileIsEnabled) {
				Log ("Enabling Player Profile adapter");
			}

			if (_specialOfferServiceIsEnabled) {
				Log ("Enabling Special Offer Service adapter");
			}

			if (_socialServiceIsEnabled) {
				Log ("Enabling Social Service adapter");
			}

			// Both branches build the same set of adapters. They differ only in whether the
			// adapter name or null is passed to the factories.
			if (_chosenAdapter != null) {
				_authenticationAdapter = AuthenticationFactory.GetAuthenticationAdapter ((string)_chosenAdapter);
				if (persistencyEnabled)
					_persistedDatabaseAdapter = BrataRen.Framework.Services.GameBackend.Persistency.PersistedDatabaseFactory.GetDatabaseAdapter ((string)_chosenAdapter);

				if(_playerProfileIsEnabled)
					_playerProfileAdapter = PlayerProfileFactory.GetPlayerProfileAdapter ((string)_chosenAdapter);

				if (_specialOfferServiceIsEnabled)
					_specialOfferService = SpecialOfferFactory.GetSpecialOfferServiceAdapter ((string)_chosenAdapter);

				if (_socialServiceIsEnabled)
					_socialManager = SocialManagerFactory.GetSocialManager(_socialServiceType, (string)_chosenAdapter);

			} else {
				// Use default when there is no adapter
				_authenticationAdapter = AuthenticationFactory.GetAuthenticationAdapter (null);
				if (persistencyEnabled)
					_persistedDatabaseAdapter = BrataRen.Framework.Services.GameBackend.Persistency.PersistedDatabaseFactory.GetDatabaseAdapter (null);

				if (_playerProfileIsEnabled)
					_playerProfileAdapter = PlayerProfileFactory.GetPlayerProfileAdapter(null);

				if (_specialOfferServiceIsEnabled)
					_specialOfferService = SpecialOfferFactory.GetSpecialOfferServiceAdapter (null);

				if (_socialServiceIsEnabled)
					_socialManager = SocialManagerFactory.GetSocialManager(_socialServiceType, null);
			}

			// These helpers must run after _chosenAdapter is assigned. Each reads its own
			// "ctx/data/..." flag and sets its field.
			enableCommonBackendSubService ();
			enableLiveEventService ();
			enableGameActionService ();
			enablePushNotificationService ();

			// Only logs the outcome here. Because the call goes through Authenticate, any
			// listeners registered by the time the adapter calls back also get
			// AUTHENTICATION_SUCCESS or AUTHENTICATION_ERROR.
			Authenticate (
				() =>
				{
					Log ("GameSparks authentication succeeded.");
				},
					ex =>
				{
					Log ("GameSparks authentication failed. Error details: " + ex.Message);
				}
			);
		}

		/// <summary>
		/// Afterwards IsAuthenticated is false and forwarded data or profile calls report "not set"
		/// through onError. The social, common, game action and push notification fields and all
		/// flags keep their values.
		/// </summary>
		public void Destroy ()
		{
			_authenticationAdapter = null;
			_persistedDatabaseAdapter = null;
			_playerProfileAdapter = null;
			_specialOfferService = null;
			_liveEventBackendService = null;
		}

		/// <summary>
		/// When no adapter name is set, null is passed so the factory can supply its default.
		/// </summary>
		private void enableLiveEventService ()
		{
			object isLiveEventBackendServiceEnabled = Context.Context.GetInstance ().GetData("Context_GameBackend", "ctx/data/enableLiveEvents");
			_liveEventBackendServiceEnabled = isLiveEventBackendServiceEnabled != null && (bool)isLiveEventBackendServiceEnabled;

			if (_liveEventBackendServiceEnabled) {
				Log ("Enabling LiveEventBackendService adapter");
				if (_chosenAdapter != null)
					_liveEventBackendService = LiveEventBackendServiceFactory.GetLiveEventBakendServiceAdapter ((string)_chosenAdapter);
				else
					_liveEventBackendService = LiveEventBackendServiceFactory.GetLiveEventBakendServiceAdapter (null);

				if (_liveEventBackendService != null)
					Log ("Enabled LiveEventBackendService adapter");
			}
		}

		/// <summary>
		/// Same pattern as the live event helper: a flag from the context, then a factory call with
		/// the adapter name or null.
		/// </summary>
		private void enableCommonBackendSubService ()
		{
			object isCommonBackendSubServiceEnabled = Context.Context.GetInstance ().GetData ("Context_GameBackend", "ctx/data/enableCommonBackendSubService");
			_commonBackendSubServiceEnabled = isCommonBackendSubServiceEnabled != null && (bool)isCommonBackendSubServiceEnabled;

			if (_commonBackendSubServiceEnabled) {
				Log ("Enabling CommonBackendSubService adapter");
				if (_chosenAdapter != null)
					_commonBackendSubService = CommonBackendSubServiceFactory.GetCommonServiceAdapter ((string)_chosenAdapter);
				else
					_commonBackendSubService = CommonBackendSubServiceFactory.GetCommonServiceAdapter (null);

				if (_commonBackendSubService != null)
					Log ("Enabled CommonBackendSubService adapter");
			}
		}

		/// <summary>
		/// Unlike live events and the common sub-service, there is no default here. Without an
		/// adapter name the field stays null, so GameActionService throws and GetGameActionService
		/// returns null even though the flag is on.
		/// </summary>
		private void enableGameActionService()
		{
			object isGameActionServiceEnabled = Context.Context.GetInstance ().GetData("Context_GameBackend", "ctx/data/enableGameActionService");
			_gameActionServiceIsEnabled = isGameActionServiceEnabled != null && (bool)isGameActionServiceEnabled;

			if (_gameActionServiceIsEnabled)
			{
				Log ("Enabling GameActionService adapter");
				if (_chosenAdapter != null)
					_gameActionService = GameActionFactory.GetGameActionAdapter ((string)_chosenAdapter);
				else
					_gameActionService = null;

				if (_gameActionService != null)
					Log ("Enabled GameActionService adapter");
			}
		}

		/// <summary>
		/// Same rule as game actions: the adapter is created only when both the flag is on and an
		/// adapter name is set.
		/// </summary>
		private void enablePushNotificationService ()
		{
			object isPushNotificationServiceEnabled = Context.Context.GetInstance ().GetData ("Context_GameBackend", "ctx/data/enablePushNotificationService");

			_pushNotificationServiceIsEnabled = isPushNotificationServiceEnabled != null && (bool)isPushNotificationServiceEnabled;

			if (_pushNotificationServiceIsEnabled) {
				Log ("Enabling PushNotificationService adapter");

				if (_chosenAdapter != null)
					_pushNotificationService = PushNotificationFactory.GetPushNotificationAdapter ((string)_chosenAdapter);
				else
					_pushNotificationService = null;

				if (_pushNotificationService != null)
					Log ("Enabled PushNotificationService adapter");
			}
		}

		/// <summary>
		/// False before Start or after Destroy. Otherwise it reports whatever the authentication
		/// adapter says.
		/// </summary>
		public bool IsAuthenticated
		{
			get {
				if (_authenticationAdapter == null)
					return false;
				
				return _authenticationAdapter.IsAuthenticated;
			}
		}

		/// <summary>
		/// With no adapter, onError is called directly and no listeners fire. On the adapter path
		/// the caller's callback runs before the listeners, so an exception thrown in it stops the
		/// listeners from running.
		/// </summary>
		public void Authenticate (Action onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_authenticationAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Authentication adapter is not set. Try again later."));
				return;
			}

			_authenticationAdapter.Authenticate (() => {
				onSuccess.Invoke ();
				TriggerListeners (GameBackendServiceEvent.AUTHENTICATION_SUCCESS);
			}, ex => {
				onError.Invoke (ex);
				TriggerListeners (GameBackendServiceEvent.AUTHENTICATION_ERROR);
			});
		}

		/// <summary>
		/// Needs only the authentication adapter. Unlike the data and profile calls, it does not
		/// require the player to be signed in.
		/// </summary>
		public void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_authenticationAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Authentication adapter is not set. Try again later."));
				return;
			}

			_authenticationAdapter.IsPlayerActive (
				(isActive, reason) => onSuccess.Invoke (isActive, reason),
				ex => onError.Invoke (ex)
			);
		}

		/// <summary>
		/// Persistend database namespace.
		/// </summary>
		public string Namespace
		{
			// Not null-checked, so both accessors need persistency to be enabled and Start to have
			// run.
			get {
				return _persistedDatabaseAdapter.Namespace;
			}
					
			set {
				_persistedDatabaseAdapter.Namespace = value;
			}
		}
		
		/// <summary>
		/// Checks run in a fixed order, adapter first and then sign-in. Example: with persistency
		/// disabled and no sign-in, the caller gets "Persisted database adapter is not set." rather
		/// than the sign-in error.
		/// </summary>
		public void ClearData (string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.ClearData (dataKey, dataNamespace, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// Omits the namespace, leaving the adapter to decide which one to use.
		/// </summary>
		public void ClearData (string dataKey, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.ClearData (dataKey, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// The success callback gets namespace, key and value, in the order the adapter supplies
		/// them.
		/// </summary>
		public void GetData(string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.GetData (dataKey, dataNamespace, (n, k, v) => onSuccess.Invoke (n, k, v), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// The success callback gets only the key and value.
		/// </summary>
		public void GetData(string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.GetData (dataKey, (k, v) => onSuccess.Invoke (k, v), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// Guards are identical to ClearData. The namespace is passed through unchanged.
		/// </summary>
		public void SetData (string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.SetData (dataKey, dataValue, dataNamespace, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// Namespace-free overload with the same guards.
		/// </summary>
		public void SetData (string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.SetData (dataKey, dataValue, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// Same guards as SetData. How a partial write differs from a full one is left to the
		/// adapter.
		/// </summary>
		public void SetDataPartially (string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.SetDataPartially (dataKey, dataValue, dataNamespace, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// Namespace-free overload of the partial write.
		/// </summary>
		public void SetDataPartially (string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}
			
			_persistedDatabaseAdapter.SetDataPartially (dataKey, dataValue, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// Synchronizes the cloude data with facebook's login
		/// NOTE: Cloud will override local data
		/// </summary>
		/// <param name="accessToken">facebook's access token</param>
		/// <param name="onSuccess">Returns a key-value pair for synced data</param>
		/// <param name="onError">Error in syncing will call onError</param>
		public void SyncDataWithFacebookAuth (string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError)
		{
			// Needs the persistency adapter and a signed-in player, like the other data calls.
			if (_persistedDatabaseAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Persisted database adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}

			_persistedDatabaseAdapter.SyncDataWithFacebookAuth (accessToken, syncedData => onSuccess.Invoke (syncedData), ex => onError.Invoke (ex));
		}


		/// <summary>
		/// Sets the player's display name.
		/// </summary>
		/// <param name="displayName"> The new player's display name.</param>
		public void SetDisplayName (string displayName, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			// The player profile flag must have been on at Start, and the player must be signed
			// in.
			if (_playerProfileAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Player profile adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}

			_playerProfileAdapter.SetDisplayName (displayName, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}


		/// <summary>
		/// Sets the player's display name.
		/// </summary>
		/// <param name="displayName"> The new player's display name.</param>
		public void SetDisplayName (string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			// shouldBeUnique is passed on as given. How it is enforced is up to the adapter.
			if (_playerProfileAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Player profile adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}

			_playerProfileAdapter.SetDisplayName (displayName, shouldBeUnique, () => onSuccess.Invoke (), ex => onError.Invoke (ex));
		}

		/// <summary>
		/// Uses the same guards as SetDisplayName, then hands the adapter's PlayerProfileData to
		/// onSuccess.
		/// </summary>
		public void GetPlayerProfileData (Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError)
		{
			if (_playerProfileAdapter == null) {
				onError.Invoke (new GameBackendServiceException ("Player profile adapter is not set."));
				return;
			}

			if (!IsAuthenticated) {
				onError.Invoke (new GameBackendServiceException ("You must authenticate to the backend service first"));
				return;
			}

			_playerProfileAdapter.GetPlayerProfileData (playerProfileData => onSuccess.Invoke (playerProfileData), ex => onError.Invoke (ex));
		}
		
		/// <summary>
		/// Created on the first call and reused after that.
		/// </summary>
		public static LogWriter GetLogger ()
		{
			if (_logWriter == null) {
				_logWriter = GGLogger.GetLogWriter("GameBackend");
			}
			
			return _logWriter;
		}

		public static void LogMock (string message)
		{
			// Differs from Log only in the colour it passes, the mock colour instead of null.
			GetLogger().Log(LogLevel.Custom, message, GGLogger.DEFAULT_MOCK_LOG_COLOR);
		}

		/// <summary>
        /// Get a dictionary of ILeaderboard objects. 
        /// Each object contains player profile rows and players social rows.
        /// </summary>
        /// <param name="leaderboardName">name of a "single leaderboard" i.e lvlleaderboard-1</param>
        public void GetLeaderboard(string leaderboardName, Action<ILeaderboard> onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex = 0, bool isAroundMeLeaderboard = false, bool isSocial = false)
        {
			// Checks the flag but not sign-in. Each call makes a new adapter that is not stored,
			// and onSuccess receives that same object once Update completes.
			if(!_leaderboardIsEnabled){
				onError.Invoke(new GameBackendServiceException("Leaderboard is not enabled."));
				return;
			}
			
			var leaderboard = LeaderboardFactory.GetLeaderboardAdapter((string)_chosenAdapter);
			leaderboard.Name = leaderboardName;
			leaderboard.Update(
			() => onSuccess.Invoke(leaderboard),
			ex => onError.Invoke(ex), 
			leaderboardIndex, 
			isAroundMeLeaderboard, 
			isSocial);
        }

		/// <summary>
		/// Retruns 'Social Manager' object 
		/// </summary>
		public ISocial GetSocialManager ()
		{
			// Null when social was disabled at Start or Start has not run.
			return _socialManager;
		}

		/// <summary>
		/// Provides required methods for Live Events
		/// </summary>
		public ILiveEventBackendService GetLiveEventBackendService ()
		{
			// The flag is checked first, so null comes back when the feature is off even if an
			// adapter exists.
			if (!_liveEventBackendServiceEnabled)
				return null;

			return _liveEventBackendService;
		}

		public ICommonBackendSubService GetCommonBackendSubService()
		{
			// Returns null when disabled. Otherwise it returns the field, which may still be null
			// if the factory gave none.
			if (!_commonBackendSubServiceEnabled)
				return null;

			return _commonBackendSubService;
		}

		/// <summary>
		/// Provides required methods for game actions service (Click benefit, post ad benefit)
		/// </summary>
		public IGameAction GetGameActionService()
		{
			// Can also return null with the flag on, when no adapter name was configured.
			if (!_gameActionServiceIsEnabled)
				return null;

			return _gameActionService;
		}

		public IPushNotification GetPushNotificationService()
		{
			// Same rule as GetGameActionService.
			if (!_pushNotificationServiceIsEnabled)
				return null;

			return _pushNotificationService;
		}

		/// <summary>
		/// Returns a special offer available for current player
		/// </summary>
		/// <param name="onSuccess">On success callback.</param>
		/// <param name="onError"> On error callback.</param>
		/// <param name="getFromCacheWhenPossible">When true; the service will return cached special offer. When false; it will trigger a new special offer query.</param>
		public void GetSpecialOffer (Action<SpecialOffer> onSuccess, Action<GameBackendServiceException> onError, bool getFromCacheWhenPossible = true)
		{
			// Sign-in is not checked. Both the enabled flag and the adapter built by Start are
			// checked.
			if (!_specialOfferServiceIsEnabled) {
				onError.Invoke (new GameBackendServiceException ("Special Offer Service is not enabled."));
				return;
			}

			if (_specialOfferService == null) {
				onError.Invoke (new GameBackendServiceException ("Special Offer Service adapter is not set."));
				return;
			}

			_specialOfferService.GetSpecialOffer (specialOffer => onSuccess.Invoke (specialOffer), ex => onError.Invoke (ex), getFromCacheWhenPossible);
		}

		/// <summary>
		/// Duplicates are not filtered, so adding the same delegate twice makes it fire twice per
		/// event.
		/// </summary>
		public void AddListener (GameBackendServiceEvent anEvent, Action listener)
		{
			if (!_listeners.ContainsKey (anEvent))
				_listeners.Add (anEvent, new List<Action> ());
			_listeners [anEvent].Add (listener);
		}

		/// <summary>
		/// Removes one occurrence. The key stays even when its list becomes empty.
		/// </summary>
		public void RemoveListener (GameBackendServiceEvent anEvent, Action listener)
		{
			if (_listeners.ContainsKey (anEvent)) {
				if (_listeners [anEvent].Contains (listener))
					_listeners [anEvent].Remove (listener);
			}
		}

		private void TriggerListeners (GameBackendServiceEvent anEvent)
		{
			if (!_listeners.ContainsKey (anEvent))
				return;

			// Iterates over a snapshot, so listeners added or removed during dispatch do not
			// affect this round.
			var list = new List<Action> ();
			list.AddRange (_listeners [anEvent]);
			for (var idx = 0; idx < list.Count; idx++) {
				list [idx] ();
			}
		}

		public static void Log (string message)
		{
			// Every message goes through the shared "GameBackend" writer at Custom level with no
			// colour.
			GetLogger().Log(LogLevel.Custom, message, null);
		}
	}
}
