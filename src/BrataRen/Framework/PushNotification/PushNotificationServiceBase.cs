/*
 * Base class for platform push services that stores the device token and registers it once with
 * the game backend. Start must run first, because it looks up the database and backend that every
 * other method uses. A platform subclass calls InstantiateTokenListener, and the listener feeds
 * OnTokenReceived. That stores the token and then posts it, either at once if the backend is
 * already authenticated or after the backend's authentication-success event. isRegisteringDevice
 * is shared across these callbacks and blocks a second post while one is pending.
 */
using UnityEngine;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.PushNotification;

namespace BrataRen.Framework.PushNotification {
	public abstract class PushNotificationServiceBase : IPushNotification, IProvider, IService {

		protected IPersistencyService db;
		private IGameBackendService backend;

		/// <summary>
		/// Listener object made by InstantiateTokenListener; DontDestroyOnLoad keeps it across
		/// scene loads, so it lives until Destroy removes it.
		/// </summary>
		private GameObject permissionListenerGo;

		private bool isRegisteringDevice;

		private const string KEY__DEVICE_TOKEN = "key_device_token";
		private const string KEY__DEVICE_REGISTERED = "key_push_device_registered";

		public abstract void Register ();
		public abstract bool IsAvailable ();
		public abstract bool HasPermission ();
		public abstract void Awake ();

		protected void InstantiateTokenListener<T> (string name) where T : PushNotificationServiceListenerBase {
			// Only one listener is ever created; a second call logs and keeps the first, so the T
			// of the first call wins.
			if (permissionListenerGo != null) {
				Debug.Log ("[PushService] Listener is already in scene");
				return;
			}

			permissionListenerGo = new GameObject (name);
			GameObject.DontDestroyOnLoad (permissionListenerGo);
			T listener = permissionListenerGo.AddComponent<T> ();
			listener.Init (OnTokenReceived);
		}

		protected void OnTokenReceived(string token) {
			Debug.Log ("[PushService] Received push token");
			// Stored first because the deferred path in OnBackendAuthSuccess reads the token back
			// from the database instead of keeping this argument.
			db.SetString (KEY__DEVICE_TOKEN, token);

			RegisterTokenWithBackend (token);
		}

		public bool IsRegistered() {
			return db.GetBool (KEY__DEVICE_REGISTERED, false);
		}

		public string GetToken() {
			return db.GetString (KEY__DEVICE_TOKEN);
		}

		protected void RegisterTokenWithBackend(string token) {
			// A call made while a post or an authentication wait is pending is dropped; the newer
			// token is already stored, and the waiting path posts whatever is stored by then.
			if (isRegisteringDevice)
				return;
			isRegisteringDevice = true;

			// Make sure we are authenticated
			if (backend.IsAvailable && backend.IsAuthenticated) {
				PostToken (token);
			} else {

				Debug.Log ("[PushService] Waiting for backend authentication");
				// Register a listener for authentication
				backend.AddListener (GameBackendServiceEvent.AUTHENTICATION_SUCCESS, OnBackendAuthSuccess);
				backend.AddListener (GameBackendServiceEvent.AUTHENTICATION_ERROR, OnBackendAuthError);
			}
		}

		void OnBackendAuthError() {
			backend.RemoveListener (GameBackendServiceEvent.AUTHENTICATION_SUCCESS, OnBackendAuthSuccess);
			backend.RemoveListener (GameBackendServiceEvent.AUTHENTICATION_ERROR, OnBackendAuthError);

			isRegisteringDevice = false;

			Debug.LogWarning ("[PushService] Backend failed to authenticate");
		}

		void OnBackendAuthSuccess() {
			backend.RemoveListener (GameBackendServiceEvent.AUTHENTICATION_SUCCESS, OnBackendAuthSuccess);
			backend.RemoveListener (GameBackendServiceEvent.AUTHENTICATION_ERROR, OnBackendAuthError);

			PostToken (GetToken ());
		}

		void PostToken (string token) {
			backend.GetPushNotificationService().RegisterClient (token, response => {
				isRegisteringDevice = false;
				db.SetBool (KEY__DEVICE_REGISTERED, true);
				Debug.Log ("[PushService] Successfully registered device");
			}, (exception) => {
				isRegisteringDevice = false;
				Debug.LogError ("[PushService] Error while registering device: " + exception);
			});
		}

		public virtual void Start () {
			db = ServiceLocator.Instance.GetService<IPersistencyService> ();
			backend = ServiceLocator.Instance.GetService<IGameBackendService> ();
		}

		public virtual void Destroy () {
			if (permissionListenerGo != null) {
				GameObject.Destroy (permissionListenerGo);
				permissionListenerGo = null;
			}
		}
	}
}
