/*
 * Requests the logged-in user's friends from the Facebook Graph API as soon as it is constructed,
 * and reports the result through one of the two callbacks.
 */
using System;
using Facebook.MiniJSON;
using Facebook.Unity;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	class GetFriends
	{
		readonly Action<FBUser[]> _successCallback;
		readonly Action _failureCallback;

		public GetFriends(Action<FBUser[]> success, Action failure)
		{
			_successCallback = success;
			_failureCallback = failure;

			// The callbacks are stored before this request, because the response handler reads
			// them.
			FB.API("me/friends", HttpMethod.GET, Callback);
		}

		void Callback(IGraphResult fbResult)
		{
			if (fbResult.Error == null)
			{
				// Each entry in the response's "data" list becomes an FBUser holding only its id
				// and name; an empty list yields an empty array.
				var rawResult = global::Facebook.MiniJSON.Json.Deserialize (fbResult.RawResult) as System.Collections.IDictionary;
				var data = (System.Collections.IList) rawResult ["data"];
				FBUser[] users = new FBUser[data.Count];
				for (int i = 0; i < data.Count; i++) {
					var entry = (System.Collections.IDictionary)data[i];
					users[i] = new FBUser {
						Id = (string)entry["id"],
						Name = (string)entry["name"]
					};
				}
          
				_successCallback(users);
			}
			else
				_failureCallback();
		}
	}
}
