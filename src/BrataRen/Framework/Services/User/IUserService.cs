namespace BrataRen.Framework.Services.User
{
	/// <summary>
	/// Gives the app's user id and the device's advertising id.
	/// </summary>
	public interface IUserService : IService
	{
		string GetUserID();
		string GetIDFA();
		bool IsFirstInstall();
	}
}
