/*
 * Runs a tutorial as a fixed sequence of steps. Each step's tween plays its enter group, an
 * optional tap prompt animates in, and the panel waits for a tap on that prompt. The step then
 * exits while the next one enters. The no-click object is hidden only while the tap is awaited.
 * Tweens are awaited through one-shot finish callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillsPlayerFTEPanel : BasePanel {
    [Header("No Click Object")]
    public GameObject noClickFullScreen;

    [Header("Progress Tap")]
    public UIPlayTween progressTap;

    [Header("FTE Steps")]
    public FTEStep[] fteSteps;

    FTEStep currentFTEStep;

    public int progressTapAlphaTweenGroup = 1;
    public int progressTapLabelMoveTweenGroup = 12;

    ClickListener click = new ClickListener();

    [Serializable]
    public class FTEStep {
        public GameObject fteObject;
        public UIPlayTween playTween;

        public bool moveTap;

        public int enterTweenGroup = 1;
        public int exitTweenGroup = 9;
        public int moveTapTweenGroup = 5001;

        public bool useTapToAdvance = true;
    }

    public static SkillsPlayerFTEPanel Create() {
        return PanelHelper.Create<SkillsPlayerFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void EntryClick() {
        // Sends a simulated click on the current step's object through the panel's listener.
        click.FakeClick(currentFTEStep.fteObject);
    }

    public IEnumerator ShowFTE() {
        if (fteSteps.Length <= 0) {
            yield break;
        }

        // Only the first step is entered here; the AdvanceStep of the step before enters each
        // later one, and the last step only exits. An empty array ends at once.
        yield return StartCoroutine(EnterStep(fteSteps[0]));

        for (int i = 0; i < fteSteps.Length; i++) {
            currentFTEStep = fteSteps[i];

            FTEStep nextStep = null;
            if (i + 1 < fteSteps.Length) {
                nextStep = fteSteps[i + 1];
            }

            yield return StartCoroutine(AdvanceStep(fteSteps[i], nextStep));
        }
    }

    IEnumerator AdvanceStep(FTEStep step, FTEStep nextStep) {
        // Without useTapToAdvance only the prompt animation is skipped; the wait for a tap on the
        // prompt still happens.
        if (step.useTapToAdvance) {
            yield return StartCoroutine(AllowProgress(step));
        }
        yield return StartCoroutine(WaitForClick());

        // The exit is started but not awaited, so it overlaps the next step's entry and may still
        // run after ShowFTE ends.
        StartCoroutine(ExitStep(step));
        if (nextStep != null) {
            yield return StartCoroutine(EnterStep(nextStep));
        }
    }
    
    IEnumerator EnterStep(FTEStep step) {
        bool isTweening = true;

        step.playTween.tweenGroup = step.enterTweenGroup;
        // The one-shot callback clears the flag once, and the loop below polls it every frame.
        EventDelegate.Add(step.playTween.onFinished, () => { isTweening = false; }, true);
        step.playTween.Play(true);

        while (isTweening) {
            yield return null;
        }
    }
    
    IEnumerator AllowProgress(FTEStep step) {
        bool isTweening = true;

        // Set the correct tween group for the target button and then
        // set the tween group of the tween runner once more.
        progressTap.tweenGroup = progressTapLabelMoveTweenGroup;
        // The label-move group plays forward or backward depending on moveTap; then the group
        // switches to alpha, and that play is awaited.
        progressTap.Play(step.moveTap);

        progressTap.tweenGroup = progressTapAlphaTweenGroup;
        EventDelegate.Add(progressTap.onFinished, () => { isTweening = false; }, true);
        progressTap.Play(true);

        while (isTweening) {
            yield return null;
        }
    }
    
    IEnumerator WaitForClick() {
        HideFullscreenNoClick();

        click.Attach(progressTap.gameObject);
        // Runs the listener as a coroutine until a click. Pop, detaching the prompt and showing
        // the no-click object again follow in that order.
        yield return StartCoroutine(click);

        click.Pop();
        click.Detach(progressTap.gameObject);
        ShowFullscreenNoClick();
    }
    
    IEnumerator ExitStep(FTEStep step) {
        bool isTweening = true;
        if (step.useTapToAdvance) {
            // The prompt animates out only for steps that showed it.
            progressTap.Play(false);
        }

        step.playTween.tweenGroup = step.exitTweenGroup;
        EventDelegate.Add(step.playTween.onFinished, () => { isTweening = false; }, true);
        step.playTween.Play(true);

        while (isTweening) {
            yield return null;
        }
    }

    void ShowTap() {
        progressTap.Play(true);
    }

    void HideTap() {
        progressTap.Play(false);
    }

    void ShowFullscreenNoClick() {
        noClickFullScreen.SetActive(true);
    }

    void HideFullscreenNoClick() {
        noClickFullScreen.SetActive(false);
    }
}
