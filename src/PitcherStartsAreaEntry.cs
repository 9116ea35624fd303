/*
 * Shows either the lineup's pitcher starts count or the time until the next start regenerates,
 * sliding between the two views with position tweens. Init hooks the button to UpdateView. Show
 * resets positions, adds a one-shot manual-click handler, starts the auto-toggle and label-refresh
 * coroutines, and animates in the valid default view. Hide stops both coroutines. Each view change
 * passes through EnsureCurrentViewIsValid, so the view shown can differ from the toggled one.
 */
using System.Collections;
using UnityEngine;

public class PitcherStartsAreaEntry : MonoBehaviour
{
    public enum View
    {
        Starts          = 0,
        RefreshTimer    = 1,
    }

    public View defaultView = View.Starts;
    public TweenPosition startsTween;
    public TweenPosition refreshTimerTween;
    public UILabel startsLabel;
    public UILabel refreshTimerLabel;
    public UIButton changeViewButton;
    public float autoChangeViewWaitTime = 10f;
    public float pitcherAreaUpdateWaitTime = 1f;
    /// <summary>
    /// Coroutine handles are kept so the Start methods never launch a duplicate and the Stop
    /// methods can halt them and reset to null.
    /// </summary>
    Coroutine autoChangeViewRoutine = null;
    Coroutine updateLabelsRoutine = null;
    EventDelegate onManualClickDelegate = null;
    View currentView = View.Starts;

    public void Init()
    {
        ConfigureChangeViewButton();
    }

    void ConfigureChangeViewButton()
    {
        EventDelegate.Add(changeViewButton.onClick, UpdateView);
    }

    /// <summary>
    /// Toggles the view, corrects it for the current energy, refreshes that view's label at once,
    /// and animates. The button stays disabled until the animation coroutine finishes.
    /// </summary>
    void UpdateView()
    {
        currentView = GetNextView(currentView);
        EnsureCurrentViewIsValid();
        SetButtonEnabledState(changeViewButton, false);
        UpdateLabels(currentView);
        AnimateView(currentView);
    }

    View GetNextView(View view)
    {
        switch (view) {
            case View.Starts:           return View.RefreshTimer;
            case View.RefreshTimer:     return View.Starts;
            default:                    Debug.LogError("enum value of " + view + " is not recognized");
                                        return View.Starts;
        }
    }

    /// <summary>
    /// Zero energy forces the refresh timer view. Otherwise, no recharging slot forces the starts
    /// view, and in all other cases the toggled view stands. For example, toggling to Starts with
    /// zero energy still lands on RefreshTimer.
    /// </summary>
    void EnsureCurrentViewIsValid()
    {
        bool currentStartsIsZero = (UserLogic.PitcherLineupEnergy() == 0);
        bool noRechargingStarts = !UserLogic.HasRechargingPitcherSlot();

        if (currentStartsIsZero) {
            currentView = View.RefreshTimer;
        } else if (noRechargingStarts) {
            currentView = View.Starts;
        } else {
            return;
        }
    }

    void SetButtonEnabledState(UIButton button, bool enabled)
    {
        button.enabled = enabled;
    }

    void AnimateView(View view)
    {
        if (view == View.Starts) {
            AnimateStartsView();
        } else if (view == View.RefreshTimer) {
            AnimateRefreshTimerView();
        }
    }

    void AnimateStartsView()
    {
        StartCoroutine(AnimateView(refreshTimerTween, startsTween));
    }

    void AnimateRefreshTimerView()
    {
        StartCoroutine(AnimateView(startsTween, refreshTimerTween));
    }

    /// <summary>
    /// Hides one view, then shows the other, waiting each tween's duration plus delay. The button
    /// is re-enabled only after both waits.
    /// </summary>
    IEnumerator AnimateView(TweenPosition hideTween, TweenPosition showTween)
    {
        SetButtonEnabledState(changeViewButton, false);
        yield return StartCoroutine(AnimateViewBehind(hideTween));
        yield return StartCoroutine(AnimateViewForward(showTween));
        SetButtonEnabledState(changeViewButton, true);
    }

    IEnumerator AnimateViewBehind(TweenPosition hideTween)
    {
        // Skips the wait when the view already sits at its hidden position.
        if (hideTween.transform.position == hideTween.from) { yield break; }

        hideTween.PlayReverse();
        yield return new WaitForSeconds(hideTween.duration + hideTween.delay);
    }

    IEnumerator AnimateViewForward(TweenPosition showTween)
    {
        if (showTween.transform.position == showTween.to) { yield break; }

        showTween.PlayForward();
        yield return new WaitForSeconds(showTween.duration + showTween.delay);
    }

    /// <summary>
    /// The first manual click stops auto-toggling and removes this handler. Later clicks only run
    /// UpdateView, until Show adds the handler again.
    /// </summary>
    void OnManualClick()
    {
        if (autoChangeViewRoutine != null) {
            StopCoroutine(autoChangeViewRoutine);
            autoChangeViewRoutine = null;
        }

        if (changeViewButton.onClick.Contains(onManualClickDelegate)) {
            EventDelegate.Remove(changeViewButton.onClick, onManualClickDelegate);
        }
    }

    public void Show()
    {
        ResetViewPositions();
        ConfigureManualClick();
        StartAutoChangingView();
        SetDefaultView();
        StartUpdatingLabels();
        AnimateView(currentView);
    }

    void ConfigureManualClick()
    {
        // Avoids adding the manual-click handler twice when Show is called while it is still
        // registered.
        if (changeViewButton.onClick.Contains(onManualClickDelegate)) { return; }

        onManualClickDelegate = EventDelegate.Add(changeViewButton.onClick, OnManualClick);
    }

    void SetDefaultView()
    {
        currentView = defaultView;
        EnsureCurrentViewIsValid();
    }

    /// <summary>
    /// Runs before SetDefaultView, so it resets the tween of the view that was current from the
    /// previous showing.
    /// </summary>
    void ResetViewPositions()
    {
        if (currentView == View.Starts) {
            startsTween.transform.position = startsTween.from;
            startsTween.ResetToBeginning();
        } else if (currentView == View.RefreshTimer) {
            refreshTimerTween.transform.position = refreshTimerTween.from;
            refreshTimerTween.ResetToBeginning();
        }
    }

    void StartAutoChangingView()
    {
        if (autoChangeViewRoutine == null) {
            autoChangeViewRoutine = StartCoroutine(AutoChangeView());
        }
    }

    /// <summary>
    /// Toggles every autoChangeViewWaitTime seconds until StopAutoChangingView or a manual click
    /// stops it.
    /// </summary>
    IEnumerator AutoChangeView()
    {
        while (true) {
            yield return new WaitForSeconds(autoChangeViewWaitTime);
            UpdateView();
        }
    }

    void StartUpdatingLabels()
    {
        if (updateLabelsRoutine == null) {
            updateLabelsRoutine = StartCoroutine(UpdateLabelsAux());
        }
    }

    /// <summary>
    /// Refreshes whichever view is current, so labels stay live between view changes.
    /// </summary>
    IEnumerator UpdateLabelsAux()
    {
        while (true) {
            UpdateLabels(currentView);
            yield return new WaitForSeconds(pitcherAreaUpdateWaitTime);
        }
    }

    void UpdateLabels(View view)
    {
        if (view == View.Starts) {
            UpdateStartsLabel();
        } else {
            UpdateRefreshTimerLabel();
        }
    }

    void UpdateStartsLabel()
    {
        startsLabel.text = UserLogic.PitcherLineupEnergy().ToString();
    }

    void UpdateRefreshTimerLabel()
    {
        var seconds = (int)UserLogic.TimeRemainingUntilNextPitcherEnergyRegen().TotalSeconds;
        refreshTimerLabel.text = GetSecondsLeftString(seconds);
    }

    /// <summary>
    /// Formats seconds as two-digit minutes and seconds; 125 becomes "02:05".
    /// </summary>
    string GetSecondsLeftString(int seconds)
    {
        return string.Format("{0}:{1}", (seconds / 60).ToString("D2"), (seconds % 60).ToString("D2"));
    }

    public void Hide()
    {
        SetButtonEnabledState(changeViewButton, false);
        StopAutoChangingView();
        StopUpdatingLabels();
    }

    void StopAutoChangingView()
    {
        if (autoChangeViewRoutine != null) {
            StopCoroutine(autoChangeViewRoutine);
            autoChangeViewRoutine = null;
        }
    }

    void StopUpdatingLabels()
    {
        if (updateLabelsRoutine != null) {
            StopCoroutine(updateLabelsRoutine);
            updateLabelsRoutine = null;
        }
    }

    void OnDestroy()
    {
        DeconfigureChangeViewButton();
    }

    /// <summary>
    /// Clear removes every delegate on the button, including UpdateView and the manual-click
    /// handler.
    /// </summary>
    void DeconfigureChangeViewButton()
    {
        changeViewButton.onClick.Clear();
    }
}
