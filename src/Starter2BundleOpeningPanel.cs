/*
 * Opening panel for the second starter bundle: its collect step runs three tween groups in
 * sequence, one per collected item.
 */
using System.Collections;
using UnityEngine;

public class Starter2BundleOpeningPanel : BundleOpeningPanel
{
    [Header("Panel Tweens")]
    public int collectItem1TweenGroup = 95;
    public int collectItem2TweenGroup = 96;
    public int collectItem3TweenGroup = 97;

    public static Starter2BundleOpeningPanel Create()
    {
        return PanelHelper.Create<Starter2BundleOpeningPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Groups play forward in the order 1, 2, 3, and each waits for the one before it to finish.
    /// Changing a group number in the inspector changes which tween plays at that step.
    /// </summary>
    protected override IEnumerator CollectItems()
    {

        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem1TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem2TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem3TweenGroup, AnimationOrTween.Direction.Forward));
    }
}
