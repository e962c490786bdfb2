// Stands in for the Helpshift support SDK for Unity (namespace Helpshift: HelpshiftSdk). A plain stand-in, not a
// rebuild of the support service: there is no support mailbox, so install does nothing and the unread message
// count is 0; no count is ever pushed back to the game's delegate.
namespace Helpshift
{
	public class HelpshiftSdk
	{
		private static readonly HelpshiftSdk s_instance = new HelpshiftSdk();

		private HelpshiftSdk()
		{
		}

		public static HelpshiftSdk getInstance()
		{
			return s_instance;
		}

		public void install()
		{
		}

		/// <summary>
		/// The number of unread support messages (isAsync asks the service to report it later as well; there is no
		/// service to ask).
		/// </summary>
		public int getNotificationCount(bool isAsync)
		{
			return 0;
		}
	}
}
