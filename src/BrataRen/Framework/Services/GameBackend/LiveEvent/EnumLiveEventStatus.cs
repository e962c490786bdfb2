namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
	/// <summary>
	/// Status of a live event as the backend reports it.
	/// </summary>
	public enum EnumLiveEventStatus
	{
	}
}
