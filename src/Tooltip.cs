/*
 * Runs a press-and-hold tooltip as a four-state machine. A press on activationObject moves
 * Inactive to PreActive, and Update activates once the hold time has passed; a release moves to
 * PreInactive, and Update hides it after DeactivateReleaseTimeS. A drag longer than 0.1 hides it
 * at once. A static CurrentTooltip and a static change event make any other tooltip that is not
 * Inactive hide itself when one activates. Show and hide play different groups on a shared
 * UIPlayTween, and contents are turned off only when the hide tween finishes, or at once when the
 * current tooltip is disabled.
 */
using System;
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    #region Inspector
    public GameObject activationObject;
    public GameObject tooltipContents;
    public UILabel tooltipState;
    public UILabel tooltipLabel;
    [Header("Tween")]
    public UIPlayTween tooltipTween;
    public int showTooltipTweenGroup;
    public int hideTooltipTweenGroup;
    public TweenScale scaleTooltipUpTween;
    public TweenScale scaleTooltipDownTween;
    #endregion Inspector

    enum State
    {
        PreActive,
        Active,
        PreInactive,
        Inactive
    }

    #region Settings
    /// <summary>
    /// Has no initializer, so it is 0 and the first Update after a press activates the tooltip.
    /// </summary>
    static readonly int ActivateHoldTimeMS;
    static readonly int DeactivateReleaseTimeS = 1;
    #endregion Settings

    #region Class Variables
    private DateTime? pressTime;
    private DateTime? releaseTime;
    State currentState = State.Inactive;
    static Tooltip currentTooltip;
    /// <summary>
    /// The setter raises the change event only for a non-null value; clearing the current tooltip
    /// notifies no one.
    /// </summary>
    static Tooltip CurrentTooltip
    {
        get { return currentTooltip; }
        set
        {
            currentTooltip = value;
            if (value != null && onCurrentTooltipChanged != null)
            {
                onCurrentTooltipChanged();
            }
        }
    }
    static Action onCurrentTooltipChanged;
    #endregion

    #region Public
    public void SetText(string text)
    {
        if (tooltipLabel != null)
        {
            tooltipLabel.text = text;
        }
    }

    public void SetGlobalScaleToReadableSize()
    {
        Vector3 reverseParentScale = PanelHelper.GetLocalScaleToCancelScaleOffset(transform.localScale, transform.lossyScale);

        // The computed scale is applied only when both scale tweens are assigned, since
        // ResizeTooltip writes to both.
        if (scaleTooltipUpTween != null && scaleTooltipDownTween != null)
        {
            ResizeTooltip(reverseParentScale);
        }
    }

    void ResizeTooltip(Vector3 newTooltipScale)
    {
        transform.localScale = newTooltipScale;

        // The show tween grows to the new scale and the hide tween starts from it, so both
        // animations match the resized tooltip.
        scaleTooltipUpTween.to = scaleTooltipDownTween.from = newTooltipScale;
    }

    #endregion Public

    #region Private
    void Start()
    {
        var activationObjListener = UIEventListener.Get(activationObject);
        activationObjListener.onPress += OnPress;
        activationObjListener.onDrag += OnDrag;
        onCurrentTooltipChanged += OnTooltipChanged;
    }

    void OnDestroy()
    {
        onCurrentTooltipChanged -= OnTooltipChanged;
    }

    void Update()
    {
        if (tooltipState != null)
        {
            tooltipState.text = currentState.ToString();
        }
        if (currentState == State.PreActive)
        {
            // TimeSpan.Milliseconds is only the 0-999 part of the elapsed time, not the total;
            // with a threshold of 0 this check passes on the first frame.
            if (DateTime.Now.Subtract(pressTime.Value).Milliseconds >= ActivateHoldTimeMS)
            {
                Activate();
            }
        }
        else if (currentState == State.PreInactive)
        {
            // TimeSpan.Seconds is likewise only the 0-59 part; since Update checks every frame, it
            // reaches 1 about one second after release.
            if (DateTime.Now.Subtract(releaseTime.Value).Seconds >= DeactivateReleaseTimeS)
            {
                Deactivate();
            }
        }
    }

    void OnDrag(GameObject go, Vector2 delta)
    {
        if (currentState == State.Inactive) return;

        if (delta.magnitude > 0.1f)
        {
            Deactivate();
        }
    }

    void OnPress(GameObject go, bool isPress)
    {
        if (isPress)
        {
            HandlePress();
        }
        else
        {
            HandleRelease();
        }
    }

    void HandlePress()
    {
        switch (currentState)
        {
            case State.Inactive:
                releaseTime = null;
                pressTime = DateTime.Now;
                currentState = State.PreActive;
                break;
            // A new press during the hide delay goes straight back to Active without replaying the
            // show tween, since the tooltip is still visible.
            case State.PreInactive:
                releaseTime = null;
                currentState = State.Active;
                break;
            case State.PreActive:
            case State.Active:
                break;
        }
    }

    void HandleRelease()
    {
        switch (currentState)
        {
            // A release from PreActive also leads to PreInactive, so the hide tween plays even
            // though the tooltip was never shown.
            case State.PreActive:
            case State.Active:
                pressTime = null;
                releaseTime = DateTime.Now;
                currentState = State.PreInactive;
                break;
            case State.PreInactive:
            case State.Inactive:
                break;
        }
    }

    /// <summary>
    /// Runs on every tooltip each time one becomes current; the others hide with animation unless
    /// they are already Inactive.
    /// </summary>
    void OnTooltipChanged()
    {
        if (CurrentTooltip == this)
        {
            return;
        }

        if (currentState == State.Inactive)
        {
            return;
        }

        Deactivate();
    }

    void Activate()
    {
        currentState = State.Active;
        pressTime = null;
        // Setting CurrentTooltip raises the change event, so other tooltips begin hiding before
        // this one shows its contents.
        CurrentTooltip = this;
        tooltipContents.SetActive(true);

        // Drops a pending hide callback so a hide tween still finishing cannot turn the contents
        // off after this show.
        EventDelegate.Remove(tooltipTween.onFinished, OnHideFinished);
        tooltipTween.tweenGroup = showTooltipTweenGroup;
        tooltipTween.Play(true);
    }

    void Deactivate()
    {
        SetTooltipStateInactive();
        PlayHideTooltipAnimation();
    }

    void SetTooltipStateInactive()
    {
        currentState = State.Inactive;
        releaseTime = null;
        if (CurrentTooltip == this)
        {
            CurrentTooltip = null;
        }
    }

    void PlayHideTooltipAnimation()
    {
        tooltipTween.tweenGroup = hideTooltipTweenGroup;
        // OnHideFinished removes itself when it runs, so a show that interrupts the hide must
        // remove it, as Activate does.
        EventDelegate.Add(tooltipTween.onFinished, OnHideFinished);
        tooltipTween.Play(true);
    }

    void OnHideFinished()
    {
        EventDelegate.Remove(tooltipTween.onFinished, OnHideFinished);
        tooltipContents.SetActive(false);
    }

    void InstantlyDeactivate()
    {
        SetTooltipStateInactive();
        InstantlyHideTooltip();
    }

    void InstantlyHideTooltip()
    {
        tooltipContents.SetActive(false);

        if (scaleTooltipDownTween != null)
        {
            // Snaps the scale to the end of the scale-down tween, matching where a full hide
            // animation would stop.
            gameObject.transform.localScale = scaleTooltipDownTween.to;
        }
    }

    void OnDisable()
    {
        // Only the current tooltip is hidden at once; a tooltip that is not current keeps its
        // state while disabled.
        if (CurrentTooltip == this)
        {
            InstantlyDeactivate();
        }
    }

    #endregion Private
}
