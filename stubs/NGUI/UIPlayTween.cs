// Stand-in for NGUI's UIPlayTween: plays one tween group of a target and runs onFinished when all are done (at once if none).
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Play Tween")]
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;
	public bool resetOnPlay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive;

	protected virtual void Awake()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	/// <summary>Click message: plays forward when triggered by clicks.</summary>
	protected virtual void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	/// <summary>Plays the target's active tweens of tweenGroup forward (true) or in reverse; resetOnPlay starts each
	/// from the beginning of that direction. onFinished runs when the last of them finishes.</summary>
	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		List<UITweener> tweens = new List<UITweener>();
		if (go != null && go.activeInHierarchy)
		{
			UITweener[] found = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
			foreach (UITweener tw in found)
				if (tw.tweenGroup == tweenGroup) tweens.Add(tw);
		}

		mActive = tweens.Count;
		if (mActive == 0)
		{
			EventDelegate.Execute(onFinished);
			return;
		}
		foreach (UITweener tw in tweens)
		{
			if (resetOnPlay) tw.ResetToBeginning(forward);
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
		}
		foreach (UITweener tw in tweens) tw.Play(forward);
	}

	void OnTweenFinished()
	{
		if (mActive <= 0) return;
		if (--mActive == 0) EventDelegate.Execute(onFinished);
	}
}
