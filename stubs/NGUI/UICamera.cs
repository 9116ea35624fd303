// Stand-in for NGUI's UICamera: the UI event system; delivers UI messages to objects and keeps the current touch.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
		public float pressTime;
		public bool dragStarted;
	}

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
}
