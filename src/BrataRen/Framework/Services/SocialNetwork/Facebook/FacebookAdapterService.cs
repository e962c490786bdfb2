using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	/// <summary>
	/// The Facebook service over the Facebook SDK. After a login it reads the player and their
	/// friends; LOGGED_IN is raised once the player has been read, so listeners can use GetMe.
	/// </summary>
	public class FacebookAdapterService : IFacebook
	{
		private readonly string[] readPermissions;
		private readonly Dictionary<FacebookEvent, List<Action>> listeners = new Dictionary<FacebookEvent, List<Action>>();
		private FBUser me;
		private FBUser[] friends;

		/// <summary>
		/// Login asks for the read permissions only; the publish permissions may be null.
		/// </summary>
		public FacebookAdapterService(string[] i_readPermissions, string[] i_publishPermissions)
		{
			readPermissions = i_readPermissions;
			fbPicture = new PictureImplementation();
			fbScore = new ScoreImplementation();
		}

		public PictureImplementation fbPicture { get; private set; }
		public ScoreImplementation fbScore { get; private set; }

		public void Awake() {}
		public void Start() {}
		public void Destroy() {}

		/// <summary>
		/// Starts the SDK once; a session kept from an earlier run is read right away, without
		/// raising LOGGED_IN.
		/// </summary>
		public void Initialize()
		{
			if (FB.IsInitialized)
				return;

			FB.Init(() => {
				if (FB.IsLoggedIn)
					ReadPlayer(null, null);
			});
		}

		public void Login(Action onSuccess, Action<bool> onFailure)
		{
			new LoginWithReadPermissions(readPermissions, () => ReadPlayer(onSuccess, () => onFailure(false)), () => onFailure(false));
		}

		public FBUser GetMe()
		{
			return me;
		}

		/// <summary>
		/// Null until the friends have been read.
		/// </summary>
		public FBUser[] GetFriends()
		{
			return friends;
		}

		/// <summary>
		/// Null without a logged-in session.
		/// </summary>
		public string GetCurrentAccessToken()
		{
			return AccessToken.CurrentAccessToken == null ? null : AccessToken.CurrentAccessToken.TokenString;
		}

		/// <summary>
		/// Refreshes the cached scores of the player and their friends.
		/// </summary>
		public void UpdateFBScore()
		{
			fbScore.WarmupCache(this);
		}

		public void AddListener(FacebookEvent i_event, Action i_listener)
		{
			if (!listeners.ContainsKey(i_event))
				listeners[i_event] = new List<Action>();
			listeners[i_event].Add(i_listener);
		}

		public void RemoveListener(FacebookEvent i_event, Action i_listener)
		{
			if (listeners.ContainsKey(i_event))
				listeners[i_event].Remove(i_listener);
		}

		/// <summary>
		/// Reads the player and, alongside, their friends. After a login (i_onLoggedIn set) it
		/// raises LOGGED_IN and reports success once the player is read, or reports failure.
		/// </summary>
		private void ReadPlayer(Action i_onLoggedIn, Action i_onFailed)
		{
			new GetFriends(result => friends = result, () => {});
			new GetMe(result => {
				me = result;
				if (i_onLoggedIn == null)
					return;
				Fire(FacebookEvent.LOGGED_IN);
				i_onLoggedIn();
			}, () => {
				if (i_onFailed != null)
					i_onFailed();
			}, true);
		}

		private void Fire(FacebookEvent i_event)
		{
			if (!listeners.ContainsKey(i_event))
				return;
			foreach (Action listener in new List<Action>(listeners[i_event]))
				listener();
		}
	}
}
