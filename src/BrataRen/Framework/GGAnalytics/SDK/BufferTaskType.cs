namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// Work items of the async buffer's task queue.
	/// </summary>
	internal enum BufferTaskType
	{
		ADD,
		REMOVE_HEAD,
		PERSIST,
		SEND
	}
}
