/*
 * A UITweener whose update does nothing, so it only takes up its duration in a tween group, as a
 * delay would.
 */
using UnityEngine;

public class TweenDelayAudio : UITweener
{
    protected override void OnUpdate (float factor, bool isFinished)
    {
	}
}
