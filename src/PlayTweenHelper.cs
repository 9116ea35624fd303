/*
 * Plays a UIPlayTween for a chosen tween group and direction. It either plays and returns, or runs
 * as a coroutine that yields each frame until the tween's finished event fires. The overloads that
 * take a tweenTarget swap the target in for the play and put the original back afterwards: at once
 * after Play, or only when the wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayTweenHelper
{
	#region Play Tween Helper

	// Helper method to play the tween group and to also wait until the animation is finished
	// use for conversion animation
	public static void PlayTweenGroup(UIPlayTween playTween, int tweenGroup, AnimationOrTween.Direction direction)
	{
		playTween.tweenGroup = tweenGroup;
		playTween.Play((direction == AnimationOrTween.Direction.Forward) ? true : false);
	}

	public static void PlayTweenGroup(UIPlayTween playTween, int tweenGroup, AnimationOrTween.Direction direction, GameObject tweenTarget)
	{
		GameObject origTweenTarget = playTween.tweenTarget;
		playTween.tweenTarget = tweenTarget;
		playTween.tweenGroup = tweenGroup;
		playTween.Play((direction == AnimationOrTween.Direction.Forward) ? true : false);
		// The original target is restored at once, so the UIPlayTween keeps its own target for
		// later plays.
		playTween.tweenTarget = origTweenTarget;
	}

	public static IEnumerator PlayTweenAndWaitForFinish(UIPlayTween playTween, int tweenGroup, AnimationOrTween.Direction direction)
	{
		bool isTweening = true;
		playTween.tweenGroup = tweenGroup;

		// Setup the On Finished
		EventDelegate.Add(playTween.onFinished, () =>
		{
			isTweening = false;
		}, true);

		playTween.Play((direction == AnimationOrTween.Direction.Forward) ? true : false);

		// Only the onFinished handler added above clears this flag; if the tween never finishes,
		// the coroutine never ends.
		while (isTweening)
		{
			yield return null;
		}
	}

	public static IEnumerator PlayTweenAndWaitForFinish(UIPlayTween playTween, int tweenGroup, AnimationOrTween.Direction direction, GameObject tweenTarget)
	{
		bool isTweening = true;
		GameObject origTweenTarget = playTween.tweenTarget;
		playTween.tweenGroup = tweenGroup;
		playTween.tweenTarget = tweenTarget;

		// Setup the On Finished
		EventDelegate.Add(playTween.onFinished, () =>
		{
			isTweening = false;
		}, true);

		playTween.Play((direction == AnimationOrTween.Direction.Forward) ? true : false);

		while (isTweening)
		{
			yield return null;
		}

		// This runs only after the tween has finished, so the swapped target stays set for the
		// whole play.
		playTween.tweenTarget = origTweenTarget;
	}
	#endregion
}
