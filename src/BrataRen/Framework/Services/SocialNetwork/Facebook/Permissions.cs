using System;
using Facebook.Unity;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	public class Permissions
	{
		readonly Action<string[]> _successCallback;
        readonly Action _failureCallback;
		
		public Permissions (Action<string[]> success, Action failure)
		{
			_successCallback = success;
			_failureCallback = failure;
			
			// The Graph request is sent from the constructor; one of the two callbacks runs when
			// the result arrives.
			FB.API("/me/permissions", HttpMethod.GET, Callback);
		}
		
		void Callback(IGraphResult result)
		{
			if (result.Error == null)
			{
				string[] permissions = ReadPermissions(result);
				_successCallback(permissions);
			}
			else
				_failureCallback(); 
		}
		
		string[] ReadPermissions(IGraphResult fbResult)
		{
			// Reads the "permission" field of each item in "data" and does not check its status,
			// so the list may include permissions that were declined.
			var rawResult = global::Facebook.MiniJSON.Json.Deserialize(fbResult.RawResult) as System.Collections.IDictionary;
			var data = (System.Collections.IList)rawResult["data"];
			string[] result = new string[data.Count];
			for (int i = 0; i < data.Count; i++)
			{
				var row = (System.Collections.IDictionary)data[i];
				result[i] = (string)row["permission"];
			}
			
			return result;
		}
	}
}
