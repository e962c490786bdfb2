using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using BrataRen.Framework.Services.SocialNetwork.Facebook;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The game's Facebook service: sign-in with the given read permissions (and publish
    /// permissions, when given), the player's profile and friends, pictures and scores, all through
    /// the Facebook SDK.
    /// </summary>
    public class FacebookAdapterService : IFacebook
    {
        private readonly string[] readPermissions;
        private readonly string[] publishPermissions;

        private readonly Dictionary<FacebookEvent, List<Action>> listeners = new Dictionary<FacebookEvent, List<Action>>();

        private FBUser me;
        private FBUser[] friends;

        private readonly PictureImplementation picture = new PictureImplementation();
        private readonly ScoreImplementation score = new ScoreImplementation();

        public PictureImplementation fbPicture { get { return picture; } }
        public ScoreImplementation fbScore { get { return score; } }

        /// <summary>
        /// Null or empty publish permissions mean the login asks for read permissions only.
        /// </summary>
        public FacebookAdapterService(string[] i_readPermissions, string[] i_publishPermissions)
        {
            readPermissions = i_readPermissions ?? new string[0];
            publishPermissions = i_publishPermissions;
        }

        public void Awake()
        {
        }

        public void Start()
        {
        }

        public void Destroy()
        {
        }

        /// <summary>
        /// Starts the SDK. A session kept from an earlier launch has its profile and friends read
        /// again, without raising LOGGED_IN, since no new login happened.
        /// </summary>
        public void Initialize()
        {
            if (FB.IsInitialized)
                OnSDKInitialized();
            else
                FB.Init(OnSDKInitialized);
        }

        private void OnSDKInitialized()
        {
            if (FB.IsLoggedIn)
                ReadProfile(() => { }, () => Debug.Log("[Facebook] Could not read the profile of the kept session."));
        }

        /// <summary>
        /// i_onSuccess runs once the player is signed in and the profile is read, just before the
        /// LOGGED_IN listeners; i_onFailure gets whether the player cancelled, which the SDK
        /// results here do not tell, so it is always false.
        /// </summary>
        public void Login(Action i_onSuccess, Action<bool> i_onFailure)
        {
            new LoginWithReadPermissions(readPermissions, () =>
            {
                if (publishPermissions != null && publishPermissions.Length > 0)
                    new LoginWithPublishPermissions(publishPermissions, () => OnLoggedIn(i_onSuccess, i_onFailure), () => i_onFailure?.Invoke(false));
                else
                    OnLoggedIn(i_onSuccess, i_onFailure);
            },
            () => i_onFailure?.Invoke(false));
        }

        private void OnLoggedIn(Action i_onSuccess, Action<bool> i_onFailure)
        {
            ReadProfile(() =>
            {
                i_onSuccess?.Invoke();
                FireListeners(FacebookEvent.LOGGED_IN);
            },
            () => i_onFailure?.Invoke(false));
        }

        /// <summary>
        /// Reads the detailed profile first and the friends after it; a failed friends request
        /// leaves the friend list empty but does not fail the profile.
        /// </summary>
        private void ReadProfile(Action i_onSuccess, Action i_onFailure)
        {
            new GetMe(user =>
            {
                me = user;
                new GetFriends(users =>
                {
                    friends = users;
                    i_onSuccess();
                },
                () =>
                {
                    friends = new FBUser[0];
                    i_onSuccess();
                });
            },
            i_onFailure, true);
        }

        /// <summary>
        /// Null while nobody is signed in.
        /// </summary>
        public string GetCurrentAccessToken()
        {
            if (!FB.IsLoggedIn || AccessToken.CurrentAccessToken == null)
                return null;

            return AccessToken.CurrentAccessToken.TokenString;
        }

        /// <summary>
        /// Null until a profile has been read.
        /// </summary>
        public FBUser GetMe()
        {
            return me;
        }

        public FBUser[] GetFriends()
        {
            return friends;
        }

        /// <summary>
        /// Called after the player's score was set: the scores of the player and the friends are
        /// read into the score cache again where they are missing or old.
        /// </summary>
        public void UpdateFBScore()
        {
            fbScore.WarmupCache(this);
        }

        public void AddListener(FacebookEvent i_event, Action i_listener)
        {
            if (i_listener == null)
                return;

            if (!listeners.ContainsKey(i_event))
                listeners[i_event] = new List<Action>();

            listeners[i_event].Add(i_listener);
        }

        public void RemoveListener(FacebookEvent i_event, Action i_listener)
        {
            if (listeners.ContainsKey(i_event))
                listeners[i_event].Remove(i_listener);
        }

        private void FireListeners(FacebookEvent i_event)
        {
            if (!listeners.ContainsKey(i_event))
                return;

            // A copy, so a listener may add or remove listeners while they are called.
            foreach (Action listener in listeners[i_event].ToArray())
                listener();
        }
    }
}
