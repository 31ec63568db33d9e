/*
 * Wraps a comparable value and raises an event only when an assignment actually changes it;
 * disposing or finalizing drops all subscribers.
 */
using UnityEngine;
using System;

public class NotificationObject<T> : IDisposable where T : IComparable {
	public delegate void NotificationAction(T t);
	public event NotificationAction action;
	
	T data;
	
	public NotificationObject(T t) {
		Value = t;
	}
	
	public NotificationObject() {
	}
    
    ~NotificationObject() {
        Dispose();
    }

	public T Value {
		get {
			return data;
		}
		set {
			// From a null value, any non-null assignment notifies. Otherwise CompareTo decides;
			// for example, setting an int from 3 to 3 raises nothing, and 3 to 4 notifies with 4.
			if (data == null ? value != null : data.CompareTo(value) != 0) {
				data = value;
				Notice();
			}
		}
	}
	
	void Notice() {
		if (action != null) {
			action(data);
		}
	}
	
	public void Dispose() {
        action = null;
	}
}
