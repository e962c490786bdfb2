/// <summary>
/// An object that fires keyed events through its broadcaster; ListenableExtensions gives the
/// shorthand calls.
/// </summary>
public interface IListenable<TEventKey>
{
	EventBroadcaster<TEventKey> Broadcaster { get; }
}
