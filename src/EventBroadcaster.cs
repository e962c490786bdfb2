/*
 * Keyed publish-subscribe, where listeners register under a key and firing that key calls them in
 * registration order with the key and an optional payload.
 */
using System;
using System.Collections.Generic;

public class EventBroadcaster<TEventKey>
{
	Dictionary<TEventKey, List<Action<TEventKey, object>>> _listeners;

	public EventBroadcaster()
	{
		_listeners = new Dictionary<TEventKey, List<Action<TEventKey, object>>>();
	}

	/// <summary>
	/// Replacing the dictionary drops every listener for every key at once.
	/// </summary>
	public void ResetListeners()
	{
		_listeners = new Dictionary<TEventKey, List<Action<TEventKey, object>>>();
	}

	public void AddListener(TEventKey eventType, Action<TEventKey, object> callBack)
	{
		if (!_listeners.ContainsKey (eventType))
		{
			_listeners [eventType] = new List<Action<TEventKey, object>>();
		}
		// Delegate equality decides duplicates, so registering the same method and target twice
		// keeps one entry.
		if (!_listeners [eventType].Contains (callBack)) 
		{
			_listeners [eventType].Add (callBack);
		}
	}

	public void RemoveListener(TEventKey eventType, Action<TEventKey, object> callBack)
	{
		// Removing the last callback leaves an empty list under the key, which FireListeners then
		// walks without effect.
		if (_listeners.ContainsKey (eventType) && _listeners [eventType].Contains (callBack)) 
		{
			_listeners [eventType].Remove (callBack);
		}
	}

	public void FireListeners(TEventKey eventType, object optionalData = null)
	{
		// Firing a key with no registrations does nothing.
		if (_listeners.ContainsKey (eventType)) 
		{
			// A copy of the list is enumerated, so a callback may add or remove listeners
			// for this key without disturbing the enumeration.
			foreach (Action<TEventKey, object> eachCallBack in new List<Action<TEventKey, object>>(_listeners[eventType])) 
			{
				eachCallBack (eventType, optionalData);
			}
		}
	}
}
