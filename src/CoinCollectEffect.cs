/*
 * Floating "+amount" label that tweens from a source transform to a target and then destroys its
 * own object.
 */
using System.Collections;
using UnityEngine;

public class CoinCollectEffect : MonoBehaviour
{
    [Header("Labels")]
    public UILabel amountLabel;

    [Header("Tween")] 
    public UIPlayTween playTween;
    public TweenTransform targetTransform;
    public int effectTweenGroup = 1;

    /// <summary>
    /// The animation starts right away, so the caller only spawns the object and calls Init once.
    /// An amount of 5 shows "+5".
    /// </summary>
    public void Init(Transform source, Transform target, int amount)
    {
        targetTransform.from = source.transform;
        targetTransform.to = target.transform;
        amountLabel.text = string.Format("+{0}", amount);
        StartCoroutine(Animate());
    }

    /// <summary>
    /// The object is destroyed only after the tween group reports it has finished.
    /// </summary>
    private IEnumerator Animate()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, effectTweenGroup, AnimationOrTween.Direction.Forward));
        Destroy(gameObject);
    }
}
