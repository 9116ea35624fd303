// Stand-in for NGUI's UITweener: plays an eased 0..1 factor over its duration on the frame clock, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tweener")]
public class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	/// <summary>Kept as set; the engine's curves hold no keys, so the eased factor is applied as it is.</summary>
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mSign = 1f;
	bool mStarted;
	float mDelayLeft;

	protected virtual void Update()
	{
		Advance(ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime);
	}

	/// <summary>Moves the factor on by delta seconds (after the delay) and applies it.</summary>
	void Advance(float delta)
	{
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += duration > 0f ? mSign * delta / duration : mSign;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mSign = -mSign; }
			else if (mFactor < 0f) { mFactor = -mFactor; mSign = -mSign; }
			mFactor = Mathf.Clamp01(mFactor);
		}

		if (style == Style.Once && (duration <= 0f || (mSign > 0f ? mFactor >= 1f : mFactor <= 0f)))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener previous = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = previous; }
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Applies the factor through the easing method.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
			case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
			case Method.EaseInOut: val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI); break;
			case Method.BounceIn: val = 1f - Bounce(1f - val); break;
			case Method.BounceOut: val = Bounce(val); break;
		}
		OnUpdate(val, isFinished);
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	/// <summary>Plays towards 1 (forward) or 0 from the current factor: enables the tween and applies the factor at once.
	/// A tween with neither duration nor delay finishes within this call.</summary>
	public void Play(bool forward)
	{
		mSign = forward ? 1f : -1f;
		enabled = true;
		mStarted = false;
		Advance(0f);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Goes back to the start of the current direction (0 forward, 1 reverse) and applies it; the delay runs again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mSign < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Turns to the direction without playing, then goes back to its beginning.</summary>
	internal void ResetToBeginning(bool forward)
	{
		mSign = forward ? 1f : -1f;
		ResetToBeginning();
	}

	/// <summary>Applies the tween's value for an eased factor; the plain tweener applies nothing.</summary>
	protected virtual void OnUpdate(float factor, bool isFinished) { }

	/// <summary>The T tween of the object (group 0), added if missing, set to play forward from the start over duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = null;
		foreach (T t in go.GetComponents<T>())
		{
			if (t.tweenGroup == 0)
			{
				comp = t;
				break;
			}
		}
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.mFactor = 0f;
		comp.mSign = 1f;
		comp.mStarted = false;
		comp.enabled = true;
		return comp;
	}
}
