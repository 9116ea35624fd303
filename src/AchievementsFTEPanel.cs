/*
 * Tutorial panel built on SteppedFTEPanel: each Show coroutine opens the FTE without an overlay,
 * runs one step array to the end, then closes it. EndFTE plays the fade tween group and waits for
 * it to finish. Callers yield on these coroutines to keep the steps in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsFTEPanel : SteppedFTEPanel
{
    [Header("FTE Sections")]
    public SteppedFTEPanel.FTEStep[] achievementIntro;
    public SteppedFTEPanel.FTEStep[] achievementCollect;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int panelFadeTweenGroup = 1000;

    public static AchievementsFTEPanel Create()
    {
        return PanelHelper.Create<AchievementsFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Runs the achievementIntro steps.
    /// </summary>
    public IEnumerator ShowTeamManagementIntro()
    {
        yield return StartCoroutine(OpenFTE(showOverlay: false));
        yield return StartCoroutine(ShowFTESequence (achievementIntro));
        yield return StartCoroutine(CloseFTE(showOverlay: false));
    }

    public IEnumerator ShowAchievementCollect()
    {
        yield return StartCoroutine(OpenFTE(showOverlay: false));
        yield return StartCoroutine(ShowFTESequence (achievementCollect));
        yield return StartCoroutine(CloseFTE(showOverlay: false));
    }

    public IEnumerator EndFTE()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, panelFadeTweenGroup, AnimationOrTween.Direction.Forward));
    }
}
