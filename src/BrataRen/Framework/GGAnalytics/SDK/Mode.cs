namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// Run mode of the SDK. Local runs (development and test builds) are the debug mode, with
	/// verbose logging; remote runs are the production mode.
	/// </summary>
	internal enum Mode
	{
		LOCAL,
		REMOTE,
		DEBUG = LOCAL,
		PROD = REMOTE
	}
}
