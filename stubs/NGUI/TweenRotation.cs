// Stand-in for NGUI's TweenRotation: tweens the object's local rotation between two sets of Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	/// <summary>Interpolate the rotations (shortest way) instead of the angles.</summary>
	public bool quaternionLerp;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = quaternionLerp
			? Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor)
			: Quaternion.Euler(from * (1f - factor) + to * factor);
	}

	/// <summary>Tweens the object from its rotation to rot; with no duration it is turned at once.</summary>
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.value.eulerAngles;
		comp.to = rot.eulerAngles;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
