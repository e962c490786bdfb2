/*
 * Pairs a buffer task type with its event; in BufferAsync only ADD tasks carry an event, and the
 * other types pass null.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
	// Buffer related
	internal class BufferTask
	{
		public BufferTaskType type;
		public Event taskEvent;

		public BufferTask(BufferTaskType i_type, Event i_actionEvent)
		{
			type = i_type;
			taskEvent = i_actionEvent;
		}
	}
}
