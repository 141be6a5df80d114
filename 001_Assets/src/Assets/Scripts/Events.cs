/*
 * Event hub keyed by type: a lazily created singleton holds one combined delegate per event type.
 * Listeners are merged with Delegate.Combine and removed with Delegate.Remove, and Raise calls
 * them in the order they were added.
 */
using System;
using System.Collections.Generic;

public class Events
{
	private static Events _instance;
	private readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();

	public static Events Instance
	{
		get { return _instance ?? (_instance = new Events()); }
	}

	public void AddListener<T>(Action<T> listener) where T : GameEvent
	{
		Delegate current;
		_listeners.TryGetValue(typeof(T), out current);
		_listeners[typeof(T)] = Delegate.Combine(current, listener);
	}

	public void RemoveListener<T>(Action<T> listener) where T : GameEvent
	{
		Delegate current;
		if (_listeners.TryGetValue(typeof(T), out current))
			_listeners[typeof(T)] = Delegate.Remove(current, listener);
	}

	public void Raise<T>(T e) where T : GameEvent
	{
		Delegate current;
		// Lookup uses the exact static type T, so raising a derived type does not reach base-type
		// listeners; removing the last listener leaves null, hence the null check.
		if (_listeners.TryGetValue(typeof(T), out current) && current != null)
			((Action<T>)current)(e);
	}
}
