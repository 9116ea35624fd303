/*
 * Moves a camera to stored poses, either at once or by tweening, and keeps a skybox centred on it.
 * It also reports whether a world point is on screen and how many pixels one world unit covers at
 * that point. Before each cull it forces the attached CameraController to update and then invokes
 * the onPreCull callback, so listeners run after that update.
 */
using System;
using UnityEngine;

public class FieldCamera : MonoBehaviour
{
	public Transform skyboxTransform;
	public Action<FieldCamera> onPreCull;
	public CameraController cameraController;

	void Awake()
	{
		cameraController = GetComponent<CameraController>();
	}

	void LateUpdate()
	{
		// Update skybox position.
		if (skyboxTransform != null)
		{
			// LateUpdate runs after Update, so the skybox follows camera movement made earlier in
			// the same frame.
			skyboxTransform.position = transform.position;
		}
	}

	public void UpdatePose(CameraTransforms.CameraPose pose)
	{
		if(pose != null)
		{
			transform.position = pose.position;
			transform.rotation = pose.rotation;
			camera.fieldOfView = pose.fieldOfView;
		    cameraController.ResetPanState();
		}
	}
	
	public void TweenToPose(CameraTransforms.CameraPose pose, float duration)
	{
		if(pose != null)
		{
			TweenPosition tp = TweenPosition.Begin(gameObject, duration, pose.position );
			tp.method = UITweener.Method.EaseInOut;
						
			TweenRotation tr = TweenRotation.Begin(gameObject, duration, pose.rotation);
			tr.method = UITweener.Method.EaseInOut;
			// With quaternionLerp set, NGUI's TweenRotation blends between the two rotations as
			// quaternions rather than as Euler angles.
			tr.quaternionLerp = true;
			
			TweenFOV tfov = TweenFOV.Begin(gameObject, duration, pose.fieldOfView);
			tfov.method = UITweener.Method.EaseInOut;
		}
	}

	public void TweenToPose(CameraTransforms.CameraPose pose, CameraTransition transition)
	{
		if(pose != null)
		{
			TweenPosition tp = TweenPosition.Begin(gameObject, transition.duration, pose.position );
			// The Linear method leaves the shape of the motion to transition.curve, and the same
			// curve is used for position, rotation and field of view.
			tp.method = UITweener.Method.Linear;
			tp.animationCurve = transition.curve;
						
			TweenRotation tr = TweenRotation.Begin(gameObject, transition.duration, pose.rotation);
			tr.method = UITweener.Method.Linear;
			tr.animationCurve = transition.curve;
			tr.quaternionLerp = true;
			
			TweenFOV tfov = TweenFOV.Begin(gameObject, transition.duration, pose.fieldOfView);
			tfov.method = UITweener.Method.Linear;
			tfov.animationCurve = transition.curve;
		}
	}
	
	public bool IsWorldPointVisible(Vector3 worldPos)
	{
		var viewportPos = camera.WorldToViewportPoint(worldPos);
		// Viewport x and y must lie in [0, 1), and z, the depth along the view, must lie between
		// the near and far clip planes. A point behind the camera has a negative z and fails the
		// check.
		return (viewportPos.x >= 0.0f && viewportPos.x < 1.0f
		     && viewportPos.y >= 0.0f && viewportPos.y < 1.0f
		     && viewportPos.z >= camera.nearClipPlane && viewportPos.z < camera.farClipPlane);
	}
	
	public float GetPixelsPerWorldUnit(Vector3 worldPos)
	{
		var viewportPos = camera.WorldToViewportPoint(worldPos);
		// 2 * z * tan(fov / 2) is the visible world height at depth z, because Unity's fieldOfView
		// is vertical. For example, at z = 10 and fov = 60 it is about 11.55 units, so a
		// 1080-pixel-high view gives about 93.5 pixels per unit.
		var worldWidthAtDistance = viewportPos.z * Mathf.Tan(camera.fieldOfView * Mathf.PI / 180 / 2) * 2;
		return camera.pixelHeight / worldWidthAtDistance;
	}

	void OnPreCull() {
		// Unity's overloaded bool check also treats a destroyed controller as absent.
		if(cameraController)
		{
			cameraController.ForceUpdate();
		}
		
		if (onPreCull != null) {
			onPreCull(this);
		}
	}
}
