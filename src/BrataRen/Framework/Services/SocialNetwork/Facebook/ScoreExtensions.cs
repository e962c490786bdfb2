/*
 * Extension methods that route score operations to IFacebook's fbScore helper, so callers can work
 * on a provider or on an FBUser. Results and failures come back only through the given callbacks.
 */
using System;
using Facebook.Unity;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public static class ScoreExtensions
    {
        public static void SetScore(this IFacebook fbProvider, long score, Action successCallback, Action failureCallback)
        {
            fbProvider.fbScore.SetScore(score, successCallback, failureCallback);
        }

        public static void GetScore(this IFacebook fbProvider, string facebookId, Action<long> successCallback, Action failureCallback)
        {
            fbProvider.fbScore.GetScore(facebookId, successCallback, failureCallback);
        }

        public static void GetScoredFriends(this IFacebook fbProvider, bool includeSelf, Action<ScoredFBUser[]> successCallback, Action failureCallback)
        {
            // Passes the provider itself along, giving the score helper access to the Facebook
            // service when it collects friends' scores.
            fbProvider.fbScore.GetScoredFriends(fbProvider, includeSelf, successCallback, failureCallback);
        }

        public static void GetMyScore(this IFacebook fbProvider, Action<long> successCallback, Action failureCallback)
        {
            // Unlike GetScore, this takes no id; working out the current user is left to the score
            // helper.
            fbProvider.fbScore.GetMyScore(successCallback, failureCallback);
        }

        public static void GetScore(this FBUser fbUser, Action<long> successCallback, Action failureCallback)
        {
            // Resolves IFacebook through the ServiceLocator, so an FBUser can fetch its score only
            // after that service is registered.
            GetScore(ServiceLocator.Instance.GetService<IFacebook>(), fbUser.Id, successCallback, failureCallback);
        }
    }
}
