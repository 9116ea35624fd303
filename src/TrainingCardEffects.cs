/*
 * Animates a bonus value label moving between two transforms. Init hides the object and sets the
 * tween endpoints and text, and PlayTween shows and plays it. PlayTweenAndDelete also registers a
 * handler that destroys the object once the tween finishes.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class TrainingCardEffects : MonoBehaviour
{
    public UIPlayTween playTween;
    public TweenTransform tweenTransform;
    public UILabel valueLabel;

    public void Init(Transform from, Transform to, string bonusValueText)
    {
        gameObject.SetActive(false);
        tweenTransform.from = from;
        tweenTransform.to = to;
        valueLabel.text = bonusValueText;
    }

    public void PlayTween()
    {
        gameObject.SetActive(true);
        playTween.Play(true);
    }

    public void PlayTweenAndDelete()
    {
        gameObject.SetActive(true);
        EventDelegate.Add(playTween.onFinished, OnTweenFinished);
        playTween.Play(true);
    }

    void OnTweenFinished()
    {
        Destroy(gameObject);
    }
}
