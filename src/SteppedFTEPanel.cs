/*
 * Runs a tutorial sequence of steps, each shown by tweening its own objects in and out and
 * advanced by a tap on a shared progress prompt. ShowFTESequence enters the first step, then for
 * each step AdvanceStep waits for the tap, starts that step's exit without waiting for it, and
 * enters the next step, so an exit and the following entrance can overlap. A full-screen blocker
 * is hidden only while a tap is awaited. OpenFTE and CloseFTE wrap a sequence with the dark
 * overlay and the message background.
 */
using System;
using System.Collections;
using UnityEngine;

public class SteppedFTEPanel : BasePanel
{
    [Header("No Click Object")]
    public GameObject noClickFullScreen;

    [Header("Dark Overlay")]
    public GameObject darkOverlay;
    public TweenAlpha darkOverlayTween;

    [Header("Message Background")]
    public UIPlayTween darkenerPlayTween;
    public SimpleShowHide messageBackground;

    [Header("Progress Tap")]
    public UIPlayTween progressTap;
    public int progressTapAlphaOnTweenGroup = 1;
    public int progressTapAlphaOffTweenGroup = 2;
    public int progressTapLabelMoveTweenGroup = 12;

    #region UI Compontent Utility Classes
    [Serializable]
    public class FTEStep
    {
        public GameObject fteObject;
        public UIPlayTween playTween;

        [Header("StringTable References")]
        public UILabel messageLabel;

        public string stringTableReference;
        [Header("Darkener RePositioning")]
        public DarkenerReposition darkenerReposition;

        /// <summary>
        /// Played forward on playTween when the step enters; exitTweenGroup is played forward on
        /// the same component when the step leaves.
        /// </summary>
        public int enterTweenGroup = 1;
        public int exitTweenGroup = 50;
        /// <summary>
        /// When true, the progress prompt fades in before the tap wait and fades out on exit; when
        /// false the step still waits for a tap, only without that prompt tween.
        /// </summary>
        public bool useTapToAdvance = true;
    }

    [Serializable]
    public class SimpleShowHide
    {
        public UIPlayTween playTween;
        public int tweenOnGroup = 0;
        public int tweenOffGroup = 0;
    }

    [Serializable]
    public class DarkenerReposition
    {
        public UIPlayTween playTween;
        public int overlayPositionTweenGroup = -1;
    }
    #endregion

    private ClickListener click = new ClickListener();

    public IEnumerator ShowFTESequence(FTEStep[] fteSteps)
    {
        // An empty array ends at once. Otherwise the first step is entered here, before the loop,
        // because each AdvanceStep only enters the step after its own.
        if (fteSteps.Length <= 0)
        {
            yield break;
        }

        yield return StartCoroutine(EnterStep(fteSteps[0]));

        for (var i = 0; i < fteSteps.Length; ++i)
        {
            FTEStep nextStep = null;

            // The last step gets a null next step, so its AdvanceStep waits for the tap and exits
            // without entering anything.
            if (i + 1 < fteSteps.Length)
            {
                nextStep = fteSteps[i + 1];
            }

            yield return StartCoroutine(AdvanceStep(fteSteps[i], nextStep));
        }
    }

    protected IEnumerator OpenFTE(bool showOverlay = true)
    {
        if (showOverlay)
        {
            ShowDarkOverlay();
        }
        yield return StartCoroutine(ShowMessageBackground());
    }

    protected IEnumerator CloseFTE(bool showOverlay = true)
    {
        // Reverse order of OpenFTE: the background is hidden and awaited before the overlay fades
        // out.
        yield return StartCoroutine(HideMessageBackground());
        if (showOverlay)
        {
            HideDarkOverlay();
        }
    }

    protected IEnumerator ShowMessageBackground()
    {
        yield return
            StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(messageBackground.playTween,
                messageBackground.tweenOnGroup, AnimationOrTween.Direction.Forward));
    }

    protected IEnumerator HideMessageBackground()
    {
        yield return
            StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(
                messageBackground.playTween, messageBackground.tweenOffGroup, AnimationOrTween.Direction.Forward));
    }

    protected void ShowDarkOverlay()
    {
        darkOverlayTween.PlayForward();
    }

    protected void HideDarkOverlay()
    {
        darkOverlayTween.PlayReverse();
    }

    private IEnumerator AdvanceStep(FTEStep step, FTEStep nextStep)
    {
        if (step.useTapToAdvance)
        {
            yield return StartCoroutine(AllowProgress(step));
        }

        yield return StartCoroutine(WaitForClick());
        // Not yielded, so the exit tween runs while the next step enters: with steps A and B, A's
        // exit and B's entrance play together.
        StartCoroutine(ExitStep(step));

        if (nextStep != null)
        {
            yield return StartCoroutine(EnterStep(nextStep));
        }
    }

    private IEnumerator EnterStep(FTEStep step)
    {
        if (step.messageLabel != null && !string.IsNullOrEmpty(step.stringTableReference))
        {
            step.messageLabel.text = StringTable.GetExpandedString(step.stringTableReference);
        }

        // Started without waiting, so the darkener moves while the enter tween plays.
        if (step.darkenerReposition.playTween != null)
        {
            PlayTweenHelper.PlayTweenGroup(step.darkenerReposition.playTween,
                step.darkenerReposition.overlayPositionTweenGroup, AnimationOrTween.Direction.Forward);
        }

        yield return
            StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(step.playTween, step.enterTweenGroup,
                AnimationOrTween.Direction.Forward));
    }

    private IEnumerator AllowProgress(FTEStep step)
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(progressTap,
            progressTapAlphaOnTweenGroup, AnimationOrTween.Direction.Forward));
    }

    private IEnumerator WaitForClick()
    {
        HideFullscreenNoClick();
        click.Attach(progressTap.gameObject);
        // The listener itself runs as a coroutine, so the step resumes only once it finishes on a
        // tap; it is then popped and detached from the prompt before the blocker comes back.
        yield return StartCoroutine(click);
        click.Pop();
        click.Detach(progressTap.gameObject);
        ShowFullscreenNoClick();
    }

    private IEnumerator ExitStep(FTEStep step)
    {
        if (step.useTapToAdvance)
        {
            PlayTweenHelper.PlayTweenGroup(progressTap, progressTapAlphaOffTweenGroup,
                AnimationOrTween.Direction.Forward);
        }

        yield return
            StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(step.playTween, step.exitTweenGroup,
                AnimationOrTween.Direction.Forward));
    }

    private void ShowTap()
    {
        progressTap.Play(true);
    }

    private void HideTap()
    {
        progressTap.Play(false);
    }

    private void ShowFullscreenNoClick()
    {
        noClickFullScreen.SetActive(true);
    }

    private void HideFullscreenNoClick()
    {
        noClickFullScreen.SetActive(false);
    }
}
