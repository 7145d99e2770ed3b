// Stand-in for NGUI's EventDelegate (library not available here): a no-argument call on a target, by reference or by view name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	// Set for view wiring ("-> Target.Method"): the target object's name, resolved each time it fires.
	public string targetName;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public static EventDelegate FromView(string targetName, string methodName)
	{
		EventDelegate del = new EventDelegate();
		del.targetName = targetName;
		del.methodName = methodName;
		return del;
	}

	// context: the widget firing it, where the view's target name is searched first.
	public bool Execute(Component context)
	{
		if (targetName != null) return Views.Call(context, targetName, methodName);
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (mi == null) continue;
			((Callback)Delegate.CreateDelegate(typeof(Callback), target, mi))();
			return true;
		}
		Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
		return false;
	}

	// Index loop: a handler may clear or extend the list while it runs.
	public static void Execute(List<EventDelegate> list, Component context)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute(context);
		}
	}

	public override string ToString()
	{
		return (targetName ?? (target != null ? target.name : "null")) + "." + methodName;
	}
}
