/*
 * Shows a single outcome message, written into three labels that share the same text. It plays the
 * panel tween, waits for it to finish, holds for messageTimeOnScreen seconds and then invokes the
 * caller's callback.
 */
using System;
using System.Collections;

using UnityEngine;

public class PlayOutcomeMessagePanel : BasePanel {

    public UILabel message;
    public UILabel echo;
    public UILabel echo2;
    public UIPlayTween playTween;

    /// <summary>
    /// Measured in seconds and counted from the end of the tween, not from when it starts.
    /// </summary>
    public float messageTimeOnScreen = 1.5f;

    public static PlayOutcomeMessagePanel Create(string message, Action OnTweenFinished) {
        PlayOutcomeMessagePanel game = PanelHelper.Create<PlayOutcomeMessagePanel>("PlayOutcomeMessagePanel", UIRoot.Scaling.ConstrainedOnMobiles);
        game.Show(message, OnTweenFinished);
        return game;
    }


    void Show(string message, Action OnTweenFinished) {
        StartCoroutine(ShowMessage(message, OnTweenFinished));
    }

    IEnumerator ShowMessage(string message, Action OnTweenFinished) {

        bool tweenFinished = false;
        this.message.text = message;
        echo.text = message;
        echo2.text = message;

        EventDelegate.Add(playTween.onFinished, () => { tweenFinished = true; }, true);
        playTween.Play(forward: true);

        while (!tweenFinished)
            yield return null;

        yield return new WaitForSeconds(messageTimeOnScreen);

        OnTweenFinished();

    }
}
