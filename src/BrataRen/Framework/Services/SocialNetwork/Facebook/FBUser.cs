/*
 * Holds a Facebook user's name, id and raw data. IsSelf compares the id with the id of the current
 * access token's user.
 */
using Facebook.Unity;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	public class FBUser
	{
		public string Name = null;
		public string Id = null;
		public string RawData = null;

		public bool IsSelf()
		{
			return Id == AccessToken.CurrentAccessToken.UserId;
		}
	}
}
