/*
 * Extension methods that forward profile picture requests to the picture helper on IFacebook, for
 * the logged-in user, for an id, or for an FBUser.
 */
using System;
using Facebook.Unity;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public static class PictureExtensions
    {
        public static void GetMyPicture(this IFacebook fbProvider, Action<Texture2D> successCallback, Action failureCallback)
        {
            // Reads the user id from the SDK's current access token, so it needs a logged-in
            // session to have a token to read.
            fbProvider.fbPicture.GetPicture(AccessToken.CurrentAccessToken.UserId, successCallback, failureCallback);
        }

        public static void GetPicture(this IFacebook fbProvider, string facebookId, Action<Texture2D> successCallback, Action failureCallback)
        {
            fbProvider.fbPicture.GetPicture(facebookId, successCallback, failureCallback);
        }

        public static void GetPicture(this FBUser fbUser, Action<Texture2D> successCallback, Action failureCallback)
        {
            // Looks up IFacebook from the ServiceLocator on each call, so that service must be
            // registered first.
            GetPicture(ServiceLocator.Instance.GetService<IFacebook>(), fbUser.Id, successCallback, failureCallback);
        }
    }
}
