namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// The analytics backend the events go to.
	/// </summary>
	internal enum Environment
	{
		Production,
		Sandbox
	}
}
