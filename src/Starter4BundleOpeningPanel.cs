/*
 * Opening panel for the fourth starter bundle: it plays seven collect tween groups in sequence and
 * then, if the purchase holds an MLB player, reveals that player. The reveal uses
 * playerRevealEntry and waits for its cycling animation, so the collect step ends only after the
 * reveal. Without a purchase result, or without an MLB player in it, the step ends after the
 * tweens.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class Starter4BundleOpeningPanel : BundleOpeningPanel
{
    [Header("Custom Elements")]
    public PackOpeningRevealEntry playerRevealEntry;

    [Header("Panel Tweens")]
    public int collectItem1TweenGroup = 95;
    public int collectItem2TweenGroup = 96;
    public int collectItem3TweenGroup = 97;
    public int collectItem4TweenGroup = 98;
    public int collectItem5TweenGroup = 99;
    public int collectItem6TweenGroup = 100;
    public int collectItem7TweenGroup = 101;


    public static Starter4BundleOpeningPanel Create()
    {
        return PanelHelper.Create<Starter4BundleOpeningPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    protected override IEnumerator CollectItems()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem1TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem2TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem3TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem4TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem5TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem6TweenGroup, AnimationOrTween.Direction.Forward));
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, collectItem7TweenGroup, AnimationOrTween.Direction.Forward));
        
        // The reveal is skipped when no purchase result is set, and the coroutine then ends after
        // the seventh tween.
        if (purchaseResult != null)
        {
            // Find returns the first player whose type is MLB, or null if none matches.
            PlayerResult mlbPlayer = purchaseResult.itemContainer.players.Find((PlayerResult pl) =>
            {
                return pl.playerType == PlayerType.MLB;
            });
            // No MLB player in the bundle means there is nothing to reveal, so the step stops
            // here.
            if (mlbPlayer == null)
            {
                yield break;
            }
            
            // The player is shown with RewardTier.None, and the step waits until
            // ShowPlayerCyclingDrama completes.
            this.playerRevealEntry.Init(mlbPlayer, RewardTier.None);
            yield return StartCoroutine(this.playerRevealEntry.ShowPlayerCyclingDrama());
        }
    }
}
