/*
 * Opening panel for the first starter bundle: its collect step plays two tween groups on the
 * shared playTween, one after the other.
 */
using System.Collections;
using UnityEngine;

public class Starter1BundleOpeningPanel : BundleOpeningPanel
{
    [Header("Panel Tweens")]
    public int collectItem1TweenGroup = 95;
    public int collectItem2TweenGroup = 96;
  
    public static Starter1BundleOpeningPanel Create()
    {
        return PanelHelper.Create<Starter1BundleOpeningPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Each yield waits until its group finishes, so the second group starts only after the first
    /// ends.
    /// </summary>
    protected override IEnumerator CollectItems()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem1TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem2TweenGroup, AnimationOrTween.Direction.Forward));
    }
}
