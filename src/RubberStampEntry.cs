/*
 * Plays the stamp tween group on the required UIPlayTween as a coroutine, so callers can yield
 * until every tween in that group finishes.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UIPlayTween))]
public class RubberStampEntry : MonoBehaviour
{
    [Header("Tweens")]
    public int stampTweenGroup = 1;

    private UIPlayTween playTween;

    private void Awake()
    {
        playTween = GetComponent<UIPlayTween>();
    }

    public IEnumerator PlayStampAnimation()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, stampTweenGroup, AnimationOrTween.Direction.Forward));
    }
}
