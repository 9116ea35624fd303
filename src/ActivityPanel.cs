/*
 * Activity overlay driven by a small state machine. Load either reveals at once or after a delay
 * counted down in a coroutine. The reveal plays a tween, and the tween's finish puts the panel on
 * screen and applies the cancel option. Reset returns to Initial from any state, undoing a pending
 * delay or tween callback and hiding the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityPanel : BasePanel
{
    /// <summary>
    /// Moves Initial, then optionally Delaying, then Tweening, then OnScreen; only Reset goes back
    /// to Initial.
    /// </summary>
    private enum State { Initial, Delaying, Tweening, OnScreen }
    private State state = State.Initial;
    public UIPlayTween playTween;
    public UIButton cancelButton;
    public UILabel messageLabel;
    public UILabel _buttonLabel;
    private bool allowCancel;
    private float revealDelay;

    /// <summary>
    /// Read only when the reveal tween finishes, so changing it while the panel is already on
    /// screen does not show or hide the cancel button.
    /// </summary>
    public bool AllowCancel { get { return allowCancel; } set { allowCancel = value; } }
    public string buttonLabel { get { return _buttonLabel.text; } set { _buttonLabel.text = value; } }
    public string message { get { return messageLabel.text; } set { messageLabel.text = value; } }

    public static ActivityPanel Create()
    {
        var panel = PanelHelper.Create<ActivityPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    private void Awake()
    {
        cancelButton.gameObject.SetActive(false);
    }

    public void Load(float delay = 0f)
    {
        switch (state)
        {
            case State.Initial:
            case State.Delaying:
                // A positive delay given while Delaying only replaces the remaining countdown of
                // the running coroutine; Load(2) followed by Load(0.5) reveals about half a second
                // after the second call.
                if (delay > 0f)
                {
                    revealDelay = delay;
                    if (state == State.Initial) StartDelay();
                }
                else
                {
                    // The countdown is stopped before revealing, so it cannot call RevealNow a
                    // second time.
                    if (state == State.Delaying) StopDelay();
                    RevealNow();
                }
                break;
            case (State.Tweening):
            case (State.OnScreen):
            default:
                break;
        }
    }

    public void Reset()
    {
        switch (state)
        {
            case State.Delaying:
                StopDelay();
                break;
            case State.Tweening:
                // Detaches the finish callback so a tween still playing cannot move the reset
                // panel to OnScreen.
                EventDelegate.Remove(playTween.onFinished, OnFinished);
                break;
            default:
                break;
        }
        state = State.Initial;
        Hide(true);
        cancelButton.gameObject.SetActive(false);
    }

    private void StartDelay()
    {
        // Started by name so that StopDelay can stop it with the same string.
        StartCoroutine("RevealDelay");
        state = State.Delaying;
    }

    private void StopDelay()
    {
        StopCoroutine("RevealDelay");
    }

    private IEnumerator RevealDelay()
    {
        while (revealDelay > 0f)
        {
            yield return null;
            revealDelay -= Time.deltaTime;
        }
        RevealNow();
    }

    private void RevealNow()
    {
        state = State.Tweening;
        Hide(false);
        EventDelegate.Set(playTween.onFinished, OnFinished);
        playTween.Play(true);
    }

    private void OnFinished()
    {
        state = State.OnScreen;
        EventDelegate.Remove(playTween.onFinished, OnFinished);
        SetAllowCancel();
    }

    private void SetAllowCancel()
    {
        if (state == State.OnScreen && cancelButton.gameObject.activeSelf != allowCancel)
            cancelButton.gameObject.SetActive(allowCancel);
    }
}
