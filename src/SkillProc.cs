/*
 * Shows one skill proc: the icon, glow, shadow and amount label are coloured from the buff's
 * batting ability, then the proc and reward tween groups play and the object destroys itself. Both
 * groups run on one UIPlayTween, and the reward group starts right after the proc group without
 * waiting for it.
 */
using Baseball.DAO.Results;
using System.Collections;
using UnityEngine;

public class SkillProc : MonoBehaviour
{
    [Header("Sprites")]
    public UISprite procIcon;
    public UISprite procGlow;
    public UISprite shadowGlow;


    [Header("Labels")]
    public UILabel procValue;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public TweenTransform tweenTransform;
    public int procTweenGroup = 401;
    public int procRewardTweenGroup = 402;

    public IEnumerator ShowProc(BuffEffectResult effectResult)
    {
        if (effectResult == null)
        {
            // A null result ends the coroutine at once and leaves the object in place.
            yield break;
        }

        // An amount of zero shows no text, and an amount of 3 shows "+3".
        var amountText = (effectResult.amount == 0) ? string.Empty : string.Format("+{0}", effectResult.amount);

        PlayBuffEffectVFX(effectResult.effectType, procTweenGroup);

        var c = GameColors.Instance.GetColorForBuffType(SkillsMap.GetAbilityForEffectTypeBatting(effectResult.effectType));
        SetShadowColor(c);
        SetProcTextAndColor(procValue, amountText, c);
        SetProc(effectResult.effectType, c);

        yield return StartCoroutine(PlayTweenAndWait(procRewardTweenGroup));

        // Destruction waits for the reward group, so a caller yielding on ShowProc resumes after
        // the object is gone.
        Destroy(gameObject);
    }

    private IEnumerator PlayTweenAndWait(int tweenGroup)
    {
        // The flag lives in this call's closure, so each wait tracks only its own run.
        var isTweening = true;

        playTween.tweenGroup = tweenGroup;
        EventDelegate.Add(playTween.onFinished, () => { isTweening = false; });

        playTween.Play(true);

        while (isTweening)
        {
            yield return null;
        }
    }

    private void PlayBuffEffectVFX(BuffEffectType effectType, int tweenGroup)
    {
        playTween.tweenGroup = tweenGroup;
        playTween.Play(true);
    }

    private void SetShadowColor(Color c)
    {
        shadowGlow.color = c;
    }

    private void SetProcTextAndColor(UILabel label, string text, Color color)
    {
        label.text = text;
        label.color = color;
    }

    private void SetProc(BuffEffectType effectType, Color c)
    {
        procIcon.spriteName = SkillsMap.EnumToImageName(effectType, SkillsMap.ImageType.Size64);
        procGlow.spriteName = SkillsMap.EnumToImageName(effectType, SkillsMap.ImageType.Glow);
        procIcon.color = procGlow.color = c;
    }
}
