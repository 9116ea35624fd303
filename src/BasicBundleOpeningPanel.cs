/*
 * Bundle opening panel whose item collection plays three tween groups one after another on the
 * inherited playTween. Each group waits for the previous one to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BasicBundleOpeningPanel : BundleOpeningPanel
{
    [Header("Panel Tweens")]   
    public int collectItem1TweenGroup = 95;
    public int collectItem2TweenGroup = 96;
    public int collectItem3TweenGroup = 97;
    public static BasicBundleOpeningPanel Create()
    {
        return PanelHelper.Create<BasicBundleOpeningPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Replaces the base CollectItems; the groups default to 95, 96 and 97, and the inspector can
    /// change them for each instance.
    /// </summary>
    protected override IEnumerator CollectItems()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, collectItem1TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, collectItem2TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, collectItem3TweenGroup, AnimationOrTween.Direction.Forward));
    }
}
