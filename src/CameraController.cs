/*
 * Each ForceUpdate, while enabled, turns the camera toward the center of the aim targets' combined
 * bounds and sets the field of view so the fov targets' combined bounds fit. Both changes are
 * smoothed unless a jump flag asks for one snap, and the flag clears after use. Clear restores the
 * limits and smoothing times captured in Awake, empties both lists and zeroes the damping
 * velocities.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
	public List<CameraControllerTarget> aimTargets;
	public List<CameraControllerTarget> fovTargets;
	
	public float xAngleSmoothTime;
	public float yAngleSmoothTime;
	public float fovSmoothTime;
	
	public float minFov = 2.0f;
	public float maxFov = 60.0f;
	
	public bool jumpToFovTarget;
	public bool jumpToAimTarget;
	
	private float xAngleVelocity;
	private float yAngleVelocity;
	private float fovVelocity;

	public float defaultMinFov { get; private set; }

	public float defaultMaxFov { get; private set; }
	
	public float defaultXAngleSmoothTime { get; private set; }

	public float defaultYAngleSmoothTime { get; private set; }
	
	public float defaultFovSmoothTime { get; private set; }
	
	void Awake()
	{
		defaultMinFov = minFov;
		defaultMaxFov = maxFov;
		defaultXAngleSmoothTime = xAngleSmoothTime;
		defaultYAngleSmoothTime = yAngleSmoothTime;
		defaultFovSmoothTime = fovSmoothTime;
	}
	
	void Start()
	{
		aimTargets = new List<CameraControllerTarget>();
		fovTargets = new List<CameraControllerTarget>();
	}
	
	public void ForceUpdate()
	{
		if(enabled)
		{
			UpdateOrientation();
			UpdateFieldOfView();
		}
	}

	public void ResetPanState()
	{
		xAngleVelocity = 0.0f;
		yAngleVelocity = 0.0f;
		// SmoothDamp carries these velocities between calls; zeroing them stops leftover motion
		// from a previous pan.
		fovVelocity = 0.0f;
	}
	
	public void Clear()
	{
		aimTargets = new List<CameraControllerTarget>();
		fovTargets = new List<CameraControllerTarget>();
		
		minFov = defaultMinFov;
		maxFov = defaultMaxFov;
		
		xAngleSmoothTime = defaultXAngleSmoothTime;
		yAngleSmoothTime = defaultYAngleSmoothTime;
		fovSmoothTime = defaultFovSmoothTime;

		jumpToAimTarget = false;
		jumpToFovTarget = false;
		
		ResetPanState();
	}
	
	private void UpdateOrientation()
	{
		Bounds? bounds = GetBounds(aimTargets);
		
		if(!bounds.HasValue)
		{
			return;
		}

		Quaternion q = Quaternion.LookRotation((bounds.Value.center - transform.position).normalized);

		if(jumpToAimTarget)
		{
			transform.rotation = q;
			jumpToAimTarget = false;
		}
		else
		{
			Vector3 a = transform.eulerAngles;
			Vector3 b = q.eulerAngles;
		
			// Roll is forced to zero, and SmoothDampAngle damps each axis the short way, so a move
			// from 359 to 1 degree turns 2 degrees, not 358.
			float outX = Mathf.SmoothDampAngle(a.x, b.x, ref xAngleVelocity, xAngleSmoothTime);
			float outY = Mathf.SmoothDampAngle(a.y, b.y, ref yAngleVelocity, yAngleSmoothTime);
		
			transform.eulerAngles = new Vector3(outX, outY, 0.0f);
		}
	}
	
	private void UpdateFieldOfView()
	{
		Bounds? bounds = GetBounds(fovTargets);
		
		if(!bounds.HasValue)
		{
			return;
		}
		
		Vector3 minPoint = ((Bounds)bounds).min;
		Vector3 maxPoint = ((Bounds)bounds).max;
		
		float maxExtentX = 0.0f;
		float maxExtentY = 0.0f;

		for(int i = 0; i < 8; i++)
		{
			Vector3 wp;
		    // The three low bits of i choose min or max on each axis, visiting all eight box
		    // corners.
		    wp.x = ((i & 1) != 0) ? maxPoint.x : minPoint.x;
		    wp.y = ((i & 2) != 0) ? maxPoint.y : minPoint.y;
		    wp.z = ((i & 4) != 0) ? maxPoint.z : minPoint.z;

		    Vector3 lp = transform.InverseTransformPoint(wp);
			
			if(lp.z <= 0.0f)
			{
				continue;
			}

			maxExtentX = Mathf.Max(Mathf.Abs(lp.x / lp.z), maxExtentX);
			maxExtentY = Mathf.Max(Mathf.Abs(lp.y / lp.z), maxExtentY);
		}

		// Corners at or behind the camera were skipped. For the others, x/z and y/z are tangents
		// of their angle off the view axis, and twice the arctangent of the largest gives the full
		// angle.
		float fovX = 2.0f * Mathf.Atan(maxExtentX);
		float fovY = 2.0f * Mathf.Atan(maxExtentY);
		
		// fieldOfView is the vertical angle, so the horizontal angle is divided by aspect first;
		// fovX of 1.2 rad at aspect 1.5 counts as 0.8 rad.
		float fov = Mathf.Max(fovX / camera.aspect, fovY) * Mathf.Rad2Deg;
		fov = Mathf.Clamp(fov, minFov, maxFov);
		
		if(jumpToFovTarget)
		{
			camera.fieldOfView = fov;
			jumpToFovTarget = false;
		}
		else
		{
			camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, fov, ref fovVelocity, fovSmoothTime);
		}
	}
	
	private static Bounds? GetBounds(List<CameraControllerTarget> targets)
	{
		// Null entries are skipped, and an all-null list also returns null, after which callers
		// leave the camera unchanged.
		if((targets == null) || (targets.Count == 0))
		{
			return null;
		}
		
		int validCount = 0;
		
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		
		for(int i = 0, count = targets.Count; i < count; i++)
		{
			CameraControllerTarget target = targets[i];

			if(target == null)
			{
				continue;
			}

			Bounds targetBounds = target.worldBounds;

			if(validCount == 0)
			{
				min = targetBounds.min;
				max = targetBounds.max;
			}
			else
			{
				min = Vector3.Min(targetBounds.min, min);
				max = Vector3.Max(targetBounds.max, max);
			}

			++validCount;
		}

		if(validCount > 0)
		{
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			return b;
		}

		return null;
	}
}
