namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Marks a service that provides its features to other services.
	/// </summary>
	public interface IProvider
	{
	}
}
