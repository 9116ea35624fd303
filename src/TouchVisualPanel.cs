/*
 * Spawns a fading marker under parentForVisuals wherever a touch ends or the left mouse button is
 * released, and destroys each marker displayTime seconds later. Update creates the new markers and
 * then, in the same frame, fades or expires every tracked one; OnDestroy destroys any markers that
 * remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchVisualPanel : BasePanel
{
	#region Public Scene References

	// stuff in here is intended to be public
	// if you need to add a reference through the editor, do it here
	// if you need a public getter/setter or member function, do it at the very bottom

	public GameObject visualPrefab;
	public double displayTime;
	public float zDepth;
	public GameObject parentForVisuals;
	#endregion

	protected TouchVisualInfoList touchVisuals = new TouchVisualInfoList();

	#region Public Interface

	public static TouchVisualPanel Create()
	{
		TouchVisualPanel panel = PanelHelper.Create<TouchVisualPanel>("TouchVisualPanel", UIRoot.Scaling.ConstrainedOnMobiles);

		return panel;
	}
	#endregion

	// Use this for initialization
	protected void Start () {
	
	}
	
	// Update is called once per frame
	protected void Update () {
		float width = (float)Screen.width;
		float height = (float)Screen.height;

		// Both ratios are fixed at 1, so positions are unscaled pixel offsets.
		float horzCalibRatio = 1;
		float vertCalibRatio = 1;


		for (int i=0; i<Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Ended)
			{
			GameObject obj = NGUITools.AddChild(parentForVisuals, visualPrefab);

			TouchVisualInfo tVI = new TouchVisualInfo(Time.time + displayTime, new Vector3(touch.position.x, touch.position.y,0.0f), obj);

			// Positions are offsets from the screen centre: a touch at (800, 300) on a 1280x720
			// screen lands at (160, -60).
			float realX = (touch.position.x - width/2) * horzCalibRatio;
			float realY = (touch.position.y - height/2) * vertCalibRatio;

			obj.transform.localPosition = new Vector3(realX, realY, zDepth);

			touchVisuals.Add(tVI);
			}
		}

		// A mouse release adds its own marker, so a platform that reports both a touch end and a
		// mouse-up gets two markers.
		if (Input.GetMouseButtonUp(0)){
		
			GameObject obj = NGUITools.AddChild(parentForVisuals, visualPrefab);

			TouchVisualInfo tVI = new TouchVisualInfo(Time.time + displayTime, Input.mousePosition, obj);

			float realX = (Input.mousePosition.x - width/2) * horzCalibRatio;
			float realY = (Input.mousePosition.y - height/2) * vertCalibRatio;
			obj.transform.localPosition = new Vector3(realX, realY, zDepth);

			touchVisuals.Add(tVI);

		}

		// check for dead touches
		foreach(TouchVisualInfo tVI in touchVisuals.ToArray()){
			if( Time.time > tVI.time){
				UnityEngine.Object.Destroy(tVI.visual);
				touchVisuals.Remove(tVI);
			} else {
				// Alpha is the fraction of display time left: 1 at creation, 0.5 halfway, and near
				// 0 just before removal.
				float alpha = (float)((tVI.time - Time.time) / displayTime);
				tVI.visual.GetComponent<UISprite>().alpha = alpha;
		}
	}
}

	protected void Clear()
	{
		foreach(TouchVisualInfo tVI in touchVisuals.ToArray()){
			UnityEngine.Object.Destroy(tVI.visual);
		}
		// Every marker's object is destroyed before the entries are dropped, so none stays on
		// screen after the panel goes.
		touchVisuals.Clear();
	}

	protected void OnDestroy()
	{
		Clear();
	}

	protected class TouchVisualInfoList : List< TouchVisualInfo >
	{
	
	}

	protected class TouchVisualInfo : Object
	{
		public TouchVisualInfo(double time, Vector3 pos, GameObject visual)
		{
			this.time = time;
			this.position = pos;
			this.visual = visual;
		}
		/// <summary>
		/// This is the expiry time in seconds, on the Time.time clock.
		/// </summary>
		public double time;
		/// <summary>
		/// The Vector3 passed in converts implicitly to a Vector2, which drops z.
		/// </summary>
		public Vector2 position;
		public GameObject visual;
	}
}
