using System;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	/// <summary>
	/// The Facebook service: login, the player and their friends, and the picture and score
	/// helpers.
	/// </summary>
	public interface IFacebook : IService
	{
		PictureImplementation fbPicture { get; }
		ScoreImplementation fbScore { get; }

		void Initialize();

		/// <summary>
		/// onFailure gets whether the player cancelled the login.
		/// </summary>
		void Login(Action onSuccess, Action<bool> onFailure);

		/// <summary>
		/// Null until the logged-in player has been read.
		/// </summary>
		FBUser GetMe();
		FBUser[] GetFriends();
		string GetCurrentAccessToken();
		void UpdateFBScore();

		void AddListener(FacebookEvent i_event, Action i_listener);
		void RemoveListener(FacebookEvent i_event, Action i_listener);
	}
}
