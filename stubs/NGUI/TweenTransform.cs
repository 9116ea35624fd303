// Stand-in for NGUI's TweenTransform: moves, turns and scales the object from one transform's pose to another's.
using UnityEngine;

public class TweenTransform : UITweener
{
	/// <summary>Start pose; when null the object's pose at the first update is used.</summary>
	public Transform from;
	public Transform to;

	bool mHasStart;
	Vector3 mStartPos;
	Quaternion mStartRot;
	Vector3 mStartScale;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		Transform t = transform;
		if (!mHasStart)
		{
			mHasStart = true;
			mStartPos = t.position;
			mStartRot = t.rotation;
			mStartScale = t.localScale;
		}
		Vector3 pos = from != null ? from.position : mStartPos;
		Quaternion rot = from != null ? from.rotation : mStartRot;
		Vector3 scale = from != null ? from.localScale : mStartScale;
		t.position = pos * (1f - factor) + to.position * factor;
		t.rotation = Quaternion.Slerp(rot, to.rotation, factor);
		t.localScale = scale * (1f - factor) + to.localScale * factor;
	}
}
