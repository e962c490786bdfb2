using System;

/// <summary>
/// Extension methods that let any IListenable handle its listeners directly. Each method forwards
/// unchanged to the instance's Broadcaster.
/// </summary>
public static class ListenableExtensions {
    public static void ResetListeners<TEventKey>(this IListenable<TEventKey> instance) {
        instance.Broadcaster.ResetListeners();
    }

    public static void AddListener<TEventKey>(this IListenable<TEventKey> instance, TEventKey eventType, Action<TEventKey, object> callBack) {
        instance.Broadcaster.AddListener( eventType, callBack );
    }

    public static void RemoveListener<TEventKey>(this IListenable<TEventKey> instance, TEventKey eventType, Action<TEventKey, object> callBack) {
        instance.Broadcaster.RemoveListener( eventType, callBack );
    }

    /// <summary>
    /// optionalData defaults to null and is passed to the Broadcaster unchanged along with the
    /// event key.
    /// </summary>
    public static void FireListeners<TEventKey>(this IListenable<TEventKey> instance, TEventKey eventType, object optionalData = null) {
        instance.Broadcaster.FireListeners( eventType, optionalData );
    }
}
