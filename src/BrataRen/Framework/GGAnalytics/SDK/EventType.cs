/*
 * Kinds of event the analytics SDK handles, visible only inside its own assembly.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
	internal enum EventType
	{
		EVENT,
		INSTALL,
		LOGIN,
		REVENUE,
		SERVER_REVENUE,
		ATTRIBUTION
	}
}
