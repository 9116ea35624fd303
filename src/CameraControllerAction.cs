/*
 * Holds a camera setup that a timeline applies to the main camera controller when it plays. The
 * setup covers an optional camera position, aim and FOV targets, smoothing times and FOV limits.
 * Any null setting falls back to the controller's default when Play runs. The FOV limits can also
 * be pinned to the current FOV so the camera can't zoom past where it starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraControllerAction
{
	public CameraTransforms.Id? cameraId = null;
	public List<CameraControllerTarget> aimTargets = new List<CameraControllerTarget>();
	public List<CameraControllerTarget> fovTargets = new List<CameraControllerTarget>();
	public float? xAngleSmoothTime = null;
	public float? yAngleSmoothTime = null;
	public float? fovSmoothTime = null;
	public float? minFov = null;
	public float? maxFov = null;
	public float? startFov = null;
	public bool allowZoomIn = true;
	public bool allowZoomOut = true;
	public bool jumpToAimTarget = true;
	public bool jumpToFovTarget = true;

	public CameraControllerAction()
	{

	}

	/// <summary>
	/// The clone gets fresh lists holding the same target objects, so later SetTargets calls on
	/// either action leave the other's lists alone.
	/// </summary>
	public CameraControllerAction Clone()
	{
		var action = new CameraControllerAction();
		action.cameraId = cameraId;
		action.xAngleSmoothTime = xAngleSmoothTime;
		action.yAngleSmoothTime = yAngleSmoothTime;
		action.fovSmoothTime = fovSmoothTime;
		action.minFov = minFov;
		action.maxFov = maxFov;
		action.allowZoomIn = allowZoomIn;
		action.allowZoomOut = allowZoomOut;
		action.aimTargets.AddRange( aimTargets );
		action.fovTargets.AddRange( fovTargets );
		return action;
	}

	/// <summary>
	/// Gives the same targets for both aiming and framing the FOV; each list is replaced, not
	/// appended to.
	/// </summary>
	public void SetTargets( params CameraControllerTarget[] t )
	{
		SetAimTargets( t );
		SetFovTargets( t );
	}

	public void SetAimTargets( params CameraControllerTarget[] t )
	{
		aimTargets.Clear();
		aimTargets.AddRange( t );
	}

	public void SetFovTargets( params CameraControllerTarget[] t )
	{
		fovTargets.Clear();
		fovTargets.AddRange( t );
	}

	/// <summary>
	/// One value for all three smoothing times; call it before Play so it takes effect.
	/// </summary>
	public void SetSmoothTime( float v )
	{
		xAngleSmoothTime = v;
		yAngleSmoothTime = v;
		fovSmoothTime = v;
	}

	public void Play( float time, Timeline.PlayMode playMode )
	{
		// Order matters: the camera pose and startFov are applied before the current FOV is read
		// for clamping.
		var pitch = RenderObjectController.instance;
		var controller = pitch.mainCameraController;

		if ( cameraId.HasValue )
		{
			// Move the camera to the starting location when jumping
			pitch.UpdateCameraPose( cameraId.Value );
		}

		controller.jumpToAimTarget = this.jumpToAimTarget;
		controller.jumpToFovTarget = this.jumpToFovTarget;
		controller.xAngleSmoothTime = xAngleSmoothTime ?? controller.defaultXAngleSmoothTime;
		controller.yAngleSmoothTime = yAngleSmoothTime ?? controller.defaultYAngleSmoothTime;
		controller.fovSmoothTime = fovSmoothTime ?? controller.defaultFovSmoothTime;
		// Setting startFov first means the zoom clamps below measure from this FOV rather than
		// from where the camera happened to be.
		if ( startFov.HasValue )
		{
			controller.camera.fieldOfView = startFov.Value;
		}
		controller.minFov = minFov ?? controller.defaultMinFov;
		controller.maxFov = maxFov ?? controller.defaultMaxFov;

		// Clamp the minFov & maxFov to the starting FOV to prevent unexpected zooming in/out
		var currentFov = controller.camera.fieldOfView;
		// Example: default minFov 30 and current FOV 45 give minFov 45, so the camera can't narrow
		// below where it starts.
		if ( !this.allowZoomIn )
		{
			controller.minFov = Mathf.Max( controller.minFov, currentFov );
		}
		// Likewise maxFov drops to the current FOV, so it can't widen. If both flags are off, min
		// and max equal the current FOV and the FOV holds still.
		if ( !this.allowZoomOut )
		{
			controller.maxFov = Mathf.Min( controller.maxFov, currentFov );
		}

		controller.aimTargets = aimTargets;
		controller.fovTargets = fovTargets;
	}
}
