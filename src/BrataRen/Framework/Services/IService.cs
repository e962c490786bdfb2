namespace BrataRen.Framework.Services
{
	/// <summary>
	/// A service that the ServiceLocator wakes, starts and destroys.
	/// </summary>
	public interface IService
	{
		void Awake();
		void Start();
		void Destroy();
	}
}
