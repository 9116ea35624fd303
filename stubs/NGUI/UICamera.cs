// Stand-in for NGUI's UICamera: the UI event system; delivers UI messages to objects and turns Input's touches into
// press, drag (start, move, end, drop) and click messages. With no layout to raycast, the object under a finger is the
// one the host names.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/UI/NGUI Event System (UICamera)")]
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
		public float pressTime;
		public bool dragStarted;
		public GameObject pressed;
	}

	/// <summary>Distance in pixels a touch moves before it counts as a drag.</summary>
	public float touchDragThreshold = 40f;

	/// <summary>The object under the finger that goes down next (set by the host in place of a raycast).</summary>
	public static GameObject hoveredObject;

	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static GameObject fallThrough;

	static readonly Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

	/// <summary>The touch with this id, created when missing if asked to (null otherwise).</summary>
	public static MouseOrTouch GetTouch(int id, bool createIfMissing)
	{
		MouseOrTouch touch;
		if (!mTouches.TryGetValue(id, out touch) && createIfMissing)
		{
			touch = new MouseOrTouch();
			touch.pressTime = RealTime.time;
			mTouches[id] = touch;
		}
		return touch;
	}

	/// <summary>Sends a UI message (OnClick, OnPress, ...) to an active object the way NGUI does, with no receiver required.
	/// Outside a touch event it runs as the mouse's left button (touch -1), pressed now over the object.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (currentTouch != null)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			return;
		}
		int previousId = currentTouchID;
		currentTouchID = -1;
		currentTouch = GetTouch(-1, true);
		currentTouch.pressTime = RealTime.time;
		try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
		finally
		{
			currentTouch = null;
			currentTouchID = previousId;
		}
	}

	void Update()
	{
		foreach (Touch t in Input.touches)
		{
			if (t.phase == TouchPhase.Stationary) continue;
			currentTouchID = t.fingerId;
			currentTouch = GetTouch(t.fingerId, true);
			try { ProcessTouch(t); }
			finally
			{
				currentTouch = null;
				currentTouchID = -100;
			}
		}
	}

	void ProcessTouch(Touch t)
	{
		MouseOrTouch touch = currentTouch;
		if (t.phase == TouchPhase.Began)
		{
			touch.pos = t.position;
			touch.totalDelta = Vector2.zero;
			touch.dragStarted = false;
			touch.pressTime = RealTime.time;
			touch.pressed = hoveredObject;
			Notify(touch.pressed, "OnPress", true);
			return;
		}
		Vector2 delta = t.position - touch.pos;
		touch.pos = t.position;
		touch.totalDelta += delta;
		if (!touch.dragStarted && touch.totalDelta.magnitude > touchDragThreshold)
		{
			touch.dragStarted = true;
			Notify(touch.pressed, "OnDragStart", null);
		}
		if (touch.dragStarted && delta.magnitude > 0f) Notify(touch.pressed, "OnDrag", delta);
		if (t.phase == TouchPhase.Moved) return;
		if (touch.dragStarted) Notify(touch.pressed, "OnDragEnd", null);
		Notify(touch.pressed, "OnPress", false);
		if (t.phase == TouchPhase.Ended && !touch.dragStarted) Notify(touch.pressed, "OnClick", null);
		else if (t.phase == TouchPhase.Ended && hoveredObject != touch.pressed) Notify(hoveredObject, "OnDrop", touch.pressed);
		mTouches.Remove(t.fingerId);
	}
}
