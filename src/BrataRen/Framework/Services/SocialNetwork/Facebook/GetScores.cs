/*
 * Asks the Facebook Graph API for this app's scores as soon as the object is constructed, up to
 * 1000 entries. The JSON result is turned into a map from user id to score and passed to the
 * success callback. Any Graph error goes to the failure callback without details.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrataRen.Framework.Core;
using UnityEngine;
using Json = global::Facebook.MiniJSON.Json;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook {
    internal class GetScores {
        private readonly Action _failureCallback;

        private readonly Action<Dictionary<string, long>> _successCallback;

        public GetScores(Action<Dictionary<string, long>> successCallback, Action failureCallback) {
            _successCallback = successCallback;
            _failureCallback = failureCallback;

            global::Facebook.Unity.FB.API(global::Facebook.Unity.FB.AppId + "/scores?fields=score,user&limit=1000",
                                         global::Facebook.Unity.HttpMethod.GET,
                                         Callback);
        }

        private void Callback(global::Facebook.Unity.IGraphResult fbResult) {
            var scoreResult = new Dictionary<string, long>();

            if (fbResult.Error == null) {
                // The expected shape is a "data" list whose entries each hold a "user" object with
                // an "id" and a "score".
                var jsonResult = (IDictionary)Json.Deserialize(fbResult.RawResult);
                var fbScores = (IList)jsonResult["data"];
                for (var i = 0; i < fbScores.Count; i++) {
                    var scoreResultEntry = (IDictionary)fbScores[i];
                    var user = (IDictionary)scoreResultEntry["user"];
                    // Dictionary.Add throws if the same user id appears twice. The cast needs the
                    // score to have been deserialized as a long.
                    scoreResult.Add((string)user["id"],
                                    (long)scoreResultEntry["score"]);
                }
                // An empty "data" list still counts as success and passes an empty map.
                _successCallback(scoreResult);
            } else {
                _failureCallback();
            }
        }
    }
}
