namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Lifecycle step of an AbstractService.
	/// </summary>
	public enum EnumServiceStatus
	{
		AWAKING,
		AWAKE,
		STARTING,
		STARTED,
		DESTROYING,
		DESTROYED
	}
}
