namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// Keeps events in order, in memory and in a local file, until the backend accepts them.
	/// </summary>
	internal interface IBuffer
	{
		void Send(Event anEvent);
		void Persist();
		void KickQueue();
		void DestroyBuffer();
	}
}
