/*
 * On construction, starts a Facebook login for the given read permissions and reports the outcome
 * through one of two callbacks.
 */
using System;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public class LoginWithReadPermissions
    {
        readonly Action _failureCallback;

        readonly Action _successCallback;

        public LoginWithReadPermissions(string[] scope, Action success, Action failure)
        {
            _successCallback = success;
            _failureCallback = failure;

            FB.LogInWithReadPermissions(scope, AuthCallback);
        }

        void AuthCallback(ILoginResult result)
        {
            // Requires an error-free result and an active session. For example, a dismissed dialog
            // that leaves FB.IsLoggedIn false calls the failure callback.
            if (result.Error == null && FB.IsLoggedIn)
                _successCallback.Invoke();
            else
                _failureCallback.Invoke();
        }
    }
}
