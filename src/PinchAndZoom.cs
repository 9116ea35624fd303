using System;
using System.Collections;

using UnityEngine;

public class PinchAndZoom : MonoBehaviour
{
	public float pinchZoomSpeed = 0.0075f;
	public float pinchResetDelay = 0.1f;
	public float pinchDistanceThreshold = 9.5f;
	public bool IsPinchingOrZooming { get; private set; }

	public Action<float, bool> OnPinchOrZoom = (a, b) => {};

	//------------------------------
	#region Slider Callback Observers
	//------------------------------

	protected void OnPinchZoomSpeedChange(float speed){
		pinchZoomSpeed = speed;
	}
	protected void OnPinchThresholdChange(float value){
		pinchDistanceThreshold = value;
	}

	//--------------------------------
	#endregion Slider Callback Observers
	//--------------------------------

	//------------------------------
	#region Unity Methods
	//------------------------------

	protected void Start()
	{
		IsPinchingOrZooming = false;
	}

	protected void Update()
	{
		// The flag stops a second coroutine starting while one is running or still in its reset
		// delay.
		if (Input.touchCount == 2 && !IsPinchingOrZooming)
		{
			StartCoroutine(PinchOrZoom());
		}
	}

	protected IEnumerator PinchOrZoom()
	{
		int loopCount = 0;
		while (Input.touchCount == 2)
		{
			IsPinchingOrZooming = true;
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Skip the first delta when pinch or zoom happened.
			if (loopCount > 0 
			    && (touchZero.deltaPosition.magnitude >= pinchDistanceThreshold 
			    || touchOne.deltaPosition.magnitude >= pinchDistanceThreshold))
			{
				// Find the position in the previous frame of each touch.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				// Find the magnitude of the vector (the distance) between the touches in each frame.
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude; 
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
				
				// Find the difference in the distances between each frame.
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
				
				// Rescale the delta magnitude difference based on a constant speed so it's framerate independent 
				deltaMagnitudeDiff *= pinchZoomSpeed;
				OnPinchOrZoom(-deltaMagnitudeDiff, deltaMagnitudeDiff < 0 ? true : false);
			}

			loopCount++;

			yield return null;
		}

		// Keeps the flag set briefly after release so that stray single-touch input right after a
		// pinch can be told apart.
		if(IsPinchingOrZooming)
		{
			yield return new WaitForSeconds(pinchResetDelay);
		}
		IsPinchingOrZooming = false;
	}

	protected void OnDestroy()
	{
	}
}
	//----------------------------
	#endregion Unity Methods
	//----------------------------
