// Stand-in for NGUI's TweenFOV: tweens the field of view of the object's camera.
using UnityEngine;

public class TweenFOV : UITweener
{
	public float from = 45f;
	public float to = 45f;

	public float value
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			return cam != null ? cam.fieldOfView : to;
		}
		set
		{
			Camera cam = GetComponent<Camera>();
			if (cam != null) cam.fieldOfView = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	/// <summary>Tweens the camera's field of view from its current one to fov; with no duration it is set at once.</summary>
	public static TweenFOV Begin(GameObject go, float duration, float fov)
	{
		TweenFOV comp = Begin<TweenFOV>(go, duration);
		comp.from = comp.value;
		comp.to = fov;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
