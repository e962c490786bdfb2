namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	/// <summary>
	/// Events the Facebook service raises to its listeners.
	/// </summary>
	public enum FacebookEvent
	{
		LOGGED_IN
	}
}
