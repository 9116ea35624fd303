/*
 * Routes pointer events that UICamera sends to its fall-through object on to one of a set of
 * registered game objects. Start installs this component as both the fall-through receiver and the
 * global instance. AddTarget and RemoveTarget keep a list sorted by priority, then by registration
 * order. On press, click and double click, Notify asks each target's filter in that order and
 * sends the message to the first one that accepts. The target that accepted the press is kept in
 * pressed, so the matching drag and release messages reach it without any filtering.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FallthroughEventManager : MonoBehaviour
{
	/// <summary>
	/// Instance accessor.
	/// </summary>	
	public static FallthroughEventManager instance
	{
		get;
		private set;
	}
	
	///<summary>
	/// The game object that we are currently interacting with.
	///</summary>
	private GameObject pressed;
	
	///<summary>
	/// The incrementing identity.
	///</summary>
	private int targetIdGenerator;
	
	///<summary>
	/// The list of targets.
	///</summary>
	private List<Target> targets = new List<Target>();
	
	/// <summary>
	/// Delegate for filtering events.
	/// </summary>
	public delegate bool EventFilter(string methodName, object obj);
	
	/// <summary>
	/// Registers a game object, or updates its filter and priority if already registered.
	/// </summary>
	public void AddTarget(GameObject go, EventFilter eventFilter, int priority)
	{
		// Re-registering keeps the existing id, so the target keeps its place among targets of
		// equal priority and only its filter and priority change.
		Target target = FindTarget(go);
		if (target != null)
		{
			target.priority = priority;
			target.eventFilter = eventFilter;
		}
		else
		{
			target = new Target(go, eventFilter, priority, targetIdGenerator++);
			targets.Add(target);
		}
		// Sorting after every change fixes Notify's order: the lowest priority value comes first,
		// then the earliest id. For example, priority 0 is asked before priority 5, and two
		// priority 0 targets are asked in the order they were first added.
		targets.Sort();
	}
	
	/// <summary>
	/// Unregisters a game object.
	/// </summary>
	public void RemoveTarget(GameObject go)
	{
		Target target = FindTarget(go);
		if (target != null)
		{
			targets.Remove(target);
			// Clearing pressed stops a later drag or release from being sent to an object that is
			// no longer registered.
			if (pressed == go)
			{
				pressed = null;
			}
		}
	}

	
	#region Unity Callbacks
	
	private void Start() 
	{
		// Global instance
        instance = this;
		
		// Take over UICamera's fall through object!
		UICamera.fallThrough = gameObject;
	}
	
	private void OnDestroy()
	{
		// The field is cleared only if no other object has taken it over since Start.
		if (UICamera.fallThrough == gameObject)
		{
			UICamera.fallThrough = null;
		}
	}
	
	#endregion

	
	#region UICamera Message Handlers

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			// Remembers the accepting object, or null when no filter accepted, so that drag and
			// release follow this same press.
			pressed = Notify("OnPress", isDown);
		}
		else if (pressed != null)
		{
			// The release bypasses the filters and is sent only to the object that took the press;
			// a release with no remembered press does nothing.
			pressed.SendMessage("OnPress", isDown, SendMessageOptions.DontRequireReceiver);
			pressed = null;
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if (pressed != null)
		{
			pressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
	}
	
    void OnClick()
    {
        Notify("OnClick", null);
    }

    void OnDoubleClick()
    {
        Notify("OnDoubleClick", null);
    }
	
	#endregion

	
	private GameObject Notify(string methodName, object obj = null)
	{
		foreach (Target target in targets)
		{
			// A null filter throws here. The first true result ends the search, so targets ranked
			// lower never see the event.
			if (target.eventFilter(methodName, obj))
			{
				target.gameObject.SendMessage(methodName, obj, SendMessageOptions.DontRequireReceiver);
				return target.gameObject;
			}
		}
		return null;
	}
	
	private Target FindTarget(GameObject go)
	{
		foreach (Target target in targets)
		{
			if (target.gameObject == go)
			{
				return target;
			}
		}
		return null;
	}
	
	private class Target: IComparable<Target>
	{
		public GameObject gameObject;
		public EventFilter eventFilter;
		public int priority;
		public int targetId;
		
		public Target(GameObject gameObject, EventFilter eventFilter, int priority, int targetId)
		{
			this.gameObject = gameObject;
			this.eventFilter = eventFilter;
			this.priority = priority;
			this.targetId = targetId;
		}
		
		public int CompareTo(Target other)
		{
			if (priority != other.priority)
			{
				return priority.CompareTo(other.priority);
			}
			if (targetId != other.targetId)
			{
				return targetId.CompareTo(other.targetId);
			}
			return 0;
		}
	}
}
