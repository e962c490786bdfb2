using System.Collections.Generic;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// One analytics event as it is sent and buffered, with the short JSON names of the wire
	/// format: time, user, application, event type, session, details and payload.
	/// </summary>
	public class Event
	{
		public long t;
		public string u;
		public string a;
		public string e;
		public Dictionary<string, string> s;
		public Dictionary<string, string> d;
		public Dictionary<string, string> p;
	}
}
