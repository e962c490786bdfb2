/*
 * Fetches the current user's permission list from the Graph API on construction. On success, the
 * granted permission names go to the success callback; otherwise the failure callback runs.
 */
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
			
			FB.API("/me/permissions", HttpMethod.GET, Callback);
		}
		
		void Callback(IGraphResult result)
		{
			// Only the Error field decides the branch, so a response without a "data" list throws
			// inside ReadPermissions instead of reaching the failure callback.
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
			// Reads the "permission" field of each item in "data" whose status is "granted",
			// so declined permissions are left out of the list.
			var rawResult = global::Facebook.MiniJSON.Json.Deserialize(fbResult.RawResult) as System.Collections.IDictionary;
			var data = (System.Collections.IList)rawResult["data"];
			var result = new System.Collections.Generic.List<string>();
			for (int i = 0; i < data.Count; i++)
			{
				var row = (System.Collections.IDictionary)data[i];
				// For example, rows {permission: email, status: granted} and {permission:
				// user_friends, status: declined} produce ["email"].
				if ((string)row["status"] == "granted")
					result.Add((string)row["permission"]);
			}
			
			return result.ToArray();
		}
	}
}
