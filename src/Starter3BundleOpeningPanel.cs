/*
 * Opening panel for the third starter bundle: its collect step plays five tween groups in sequence
 * on the inherited playTween. Each item's animation finishes before the next begins, so the whole
 * step lasts as long as all five tweens together.
 */
using System.Collections;
using UnityEngine;

public class Starter3BundleOpeningPanel : BundleOpeningPanel
{
    [Header("Panel Tweens")]
    public int collectItem1TweenGroup = 95;
    public int collectItem2TweenGroup = 96;
    public int collectItem3TweenGroup = 97;
    public int collectItem4TweenGroup = 98;
    public int collectItem5TweenGroup = 99;

    public static Starter3BundleOpeningPanel Create()
    {
        return PanelHelper.Create<Starter3BundleOpeningPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Runs the five groups strictly in order, and the coroutine ends only when the last one has
    /// finished.
    /// </summary>
    protected override IEnumerator CollectItems()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem1TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem2TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem3TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem4TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem5TweenGroup, AnimationOrTween.Direction.Forward));
    }
}
