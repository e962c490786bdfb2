using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook {
    /// <summary>
    /// Posts the given score to the current user's Facebook scores and reports the outcome through
    /// the success or failure callback.
    /// </summary>
    internal class SetScore {
        private readonly Action _failureCallback;

        private readonly Action _successCallback;

        public SetScore(long score, Action successCallback, Action failureCallback) {
            _successCallback = successCallback;
            _failureCallback = failureCallback;

            // If the Facebook SDK is not initialized, nothing is sent and neither callback is ever
            // called.
            if (global::Facebook.Unity.FB.IsInitialized) {
                global::Facebook.Unity.FB.API("/me/scores",
                                             global::Facebook.Unity.HttpMethod.POST,
                                             Callback,
                                             new Dictionary<string, string> { { "score", score.ToString() } });
            }
        }

        private void Callback(global::Facebook.Unity.IGraphResult result) {
            if (result.Error == null) {
                _successCallback();
            } else {
                _failureCallback();
            }
        }
    }
}
