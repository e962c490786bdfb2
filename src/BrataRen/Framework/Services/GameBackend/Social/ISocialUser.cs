using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Social
{
	/// <summary>
	/// A player as the social network knows them.
	/// </summary>
	public interface ISocialUser
	{
		string Id { get; set; }
		string SocialNetworkUserId { get; set; }
		string SocialNetworkType { get; set; }
		string Name { get; set; }
		IDictionary<string, string> Data { get; set; }
	}
}
