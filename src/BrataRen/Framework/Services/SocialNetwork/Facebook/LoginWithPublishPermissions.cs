/*
 * Starts a Facebook login that asks for the given publish permissions as soon as it is
 * constructed, and reports the outcome through the success or failure callback.
 */
using System;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public class LoginWithPublishPermissions
    {
        readonly Action _failureCallback;
        readonly Action _successCallback;

        public LoginWithPublishPermissions(string[] scope, Action success, Action failure)
        {
            _successCallback = success;
            _failureCallback = failure;

            FB.LogInWithPublishPermissions(scope, AuthCallback);
        }

        void AuthCallback(ILoginResult result)
        {
            // Success needs both no error and FB.IsLoggedIn, so a login that ends without a
            // session counts as failure even when Error is null.
            if (result.Error == null && FB.IsLoggedIn)
                _successCallback.Invoke();
            else
                _failureCallback.Invoke();
        }
    }
}
