namespace BrataRen.Framework.Services.GameBackend.Common
{
	/// <summary>
	/// The app's settings on the backend, read from its JSON: the current store version and
	/// whether an update to it is forced.
	/// </summary>
	public class RemoteAppSettings
	{
		public string CurrentVersion { get; set; }
		public bool ForceUpdate { get; set; }
	}
}
