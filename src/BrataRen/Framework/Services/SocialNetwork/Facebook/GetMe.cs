/*
 * Requests the current user's Graph profile on construction, either with the default fields or
 * with an explicit field list when detailed. It then passes an FBUser to the success callback or
 * calls the failure callback.
 */
using System;
using Facebook.Unity;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    class GetMe
    {
        readonly Action<FBUser> _successCallback;
        readonly Action _failureCallback;

        public GetMe(Action<FBUser> success, Action failure, bool i_detailed = false)
        {
            _successCallback = success;
            _failureCallback = failure;

            if(i_detailed == false)
            {
                FB.API("/me", HttpMethod.GET, Callback);
            }
            else
            {
                // The detailed request names every field explicitly, since the Graph endpoint
                // returns only a small default set otherwise.
                FB.API("/me?fields=id,cover,name,first_name,middle_name,last_name,age_range,link,gender,locale,picture,timezone,updated_time,verified,currency,installed,install_type,is_shared_login,email", HttpMethod.GET, Callback);
            }
        }

        void Callback(IGraphResult fbResult)
        {
            if (fbResult.Error == null)
            {
				var rawResult = global::Facebook.MiniJSON.Json.Deserialize(fbResult.RawResult) as System.Collections.IDictionary;
				// Only id and name are parsed. RawData keeps the full JSON text, which is the only
				// place the extra detailed fields end up.
				FBUser user = new FBUser {
					Id = (string)rawResult["id"],
					Name = (string)rawResult["name"],
					RawData = fbResult.RawResult
				};
				_successCallback(user);
            }
            else
                _failureCallback();
        }
    }
}
