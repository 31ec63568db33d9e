// Stand-in for NGUI's EventDelegate: a call kept in a list (a button's onClick, a tween's
// onFinished...). A layout file fills target and methodName, and the named method (private ones
// too, on the target's type or a base type) is called by reflection; a delegate made in code from a
// Callback calls it directly (Instantiate drops the delegate, keeping its target and method name).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	/// <summary>Removed from its list after it runs once.</summary>
	public bool oneShot;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call)
	{
		mCallback = call;
		if (call != null) {
			target = call.Target as MonoBehaviour;
			methodName = call.Method.Name;
		}
	}
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

	/// <summary>Calls the delegate; returns whether there was something to call.</summary>
	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo m = null;
		for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (m == null) {
			Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
			return false;
		}
		try { m.Invoke(target, null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	bool Matches(Callback call)
	{
		if (call == null) return false;
		if (mCallback != null) return mCallback == call;
		return target != null && ReferenceEquals(call.Target, target) && call.Method.Name == methodName;
	}

	bool Matches(EventDelegate del)
	{
		if (del == null) return false;
		if (ReferenceEquals(this, del)) return true;
		if (del.mCallback != null) return Matches(del.mCallback);
		return mCallback == null && target == del.target && methodName == del.methodName;
	}

	/// <summary>Runs every delegate of the list (as it was when called), dropping the one-shot ones.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) {
			if (d == null || !list.Contains(d)) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate d = new EventDelegate(callback);
		list.Clear();
		list.Add(d);
		return d;
	}
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Matches(callback)) return d;
		EventDelegate n = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(n);
		return n;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Matches(ev)) return;
		EventDelegate n = new EventDelegate { mCallback = ev.mCallback, target = ev.target, methodName = ev.methodName, oneShot = oneShot };
		list.Add(n);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) { return RemoveFirst(list, d => d.Matches(callback)); }
	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return RemoveFirst(list, d => d.Matches(ev)); }

	static bool RemoveFirst(List<EventDelegate> list, Predicate<EventDelegate> match)
	{
		if (list == null) return false;
		int i = list.FindIndex(d => d != null && match(d));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}
}
