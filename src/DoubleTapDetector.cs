/*
 * Detects a double tap made with a mouse button, with a set number of touches, or with either, and
 * reports it through OnDoubleTap or OnCancelled. A Begin call sets the mode and starts
 * BeginInternal, which runs three waits in order: the initial tap, its release, and the second
 * tap. All three share startTime, cancelled and activeMode. The release and the second tap must
 * both happen within windowTime of the initial tap. With loop set, the cycle restarts after each
 * result; without it, the detector stops after one.
 */
using UnityEngine;
using System;
using System.Collections;

public class DoubleTapDetector : MonoBehaviour
{
    public enum Mode
    {
        Invalid,

        Mouse,
        Touch,
        Both
    }

    float startTime = 0;
    bool cancelled = false;
    int mouseButton;
    Mode mode;
    Mode activeMode;

    int touchCount = 2;
    float windowTime = 0.3f;

    /// <summary>
    /// Empty delegates as defaults let the callbacks be invoked without null checks.
    /// </summary>
    public Action<DoubleTapDetector> OnDoubleTap = delegate { };
    public Action<DoubleTapDetector> OnCancelled = delegate { };

    public void BeginMouse(int mouseButton, float windowTime, bool loop)
    {
        mode = Mode.Mouse;
        this.mouseButton = mouseButton;
        this.windowTime = windowTime;
        StartCoroutine(BeginInternal(loop));
    }

    public void BeginTouch(int touchCount, float windowTime, bool loop)
    {
        mode = Mode.Touch;
        this.touchCount = touchCount;
        this.windowTime = windowTime;
        StartCoroutine(BeginInternal(loop));
    }

    public void BeginBoth(int mouseButton, int touchCount, float windowTime, bool loop)
    {
        mode = Mode.Both;
        this.mouseButton = mouseButton;
        this.touchCount = touchCount;
        this.windowTime = windowTime;
        StartCoroutine(BeginInternal(loop));
    }

    IEnumerator BeginInternal(bool loop)
    {
        // Coroutines keep running while the component is disabled, so each wait checks enabled,
        // and the cycle then ends without any callback.
        if (!enabled)
            yield break;

        while (true)
        {
            startTime = 0;
            cancelled = false;
            activeMode = Mode.Invalid;
            yield return StartCoroutine(WaitForInitialTap());
            yield return StartCoroutine(WaitForTapRelease());
            if (!cancelled)
                yield return StartCoroutine(WaitForSecondTap());

            if (!enabled)
                yield break;

            if (cancelled)
                OnCancelled(this);
            else
                OnDoubleTap(this);

            if (loop)
            {
                // After a mouse double tap the button is still held from the second press. Waiting
                // for its release, plus one more frame, keeps that press from starting the next
                // cycle.
                while (activeMode == Mode.Mouse && Input.GetMouseButton(mouseButton))
                    yield return null;
                yield return null;
            }
            else
                yield break;
        }
    }

    IEnumerator WaitForInitialTap()
    {
        while (true)
        {
            if (!enabled)
                yield break;

            // In Both mode the mouse is checked first each frame, and whichever input is seen
            // first sets activeMode for the whole cycle.
            if (mode == Mode.Mouse || mode == Mode.Both)
            {
                if (Input.GetMouseButton(mouseButton))
                {
                    startTime = RealTime.time;
                    activeMode = Mode.Mouse;
                    yield break;
                }
            }
            if (mode == Mode.Touch || mode == Mode.Both)
            {
                // A touch tap registers when exactly touchCount touches are present and one of
                // them ends, so startTime is taken when the fingers lift, not when they touch
                // down.
                if (Input.touchCount == touchCount)
                {
                    foreach (Touch touch in Input.touches)
                    {
                        if (touch.phase == TouchPhase.Ended)
                        {
                            startTime = RealTime.time;
                            activeMode = Mode.Touch;
                            yield break;
                        }
                    }
                }
            }
            yield return null;
        }
    }

    IEnumerator WaitForTapRelease()
    {
        while (true)
        {
            if (!enabled)
                yield break;

            // Measured from startTime; with the default 0.3 seconds, holding the first tap longer
            // than that cancels the gesture.
            if (RealTime.time - startTime > windowTime)
            {
                cancelled = true;
                yield break;
            }
            if (activeMode == Mode.Mouse)
            {
                if (IsOtherMouseButton())
                {
                    cancelled = true;
                    yield break;
                }
                if (!Input.GetMouseButton(mouseButton))
                    yield break;
            }
            else if (activeMode == Mode.Touch)
            {
                // A different nonzero touch count cancels, while zero touches means every finger
                // has lifted.
                if (Input.touchCount != touchCount && Input.touchCount > 0)
                {
                    cancelled = true;
                    yield break;
                }
                if (Input.touchCount == 0)
                {
                    yield break;
                }
            }
            yield return null;
        }
    }

    IEnumerator WaitForSecondTap()
    {
        while (true)
        {
            if (!enabled)
                yield break;

            // The same window covers both the release and the second tap, so both must finish
            // within windowTime of the initial tap.
            if (RealTime.time - startTime > windowTime)
            {
                cancelled = true;
                yield break;
            }
            if (activeMode == Mode.Mouse)
            {
                if (IsOtherMouseButton())
                {
                    cancelled = true;
                    yield break;
                }
                if (Input.GetMouseButton(mouseButton))
                {
                    yield break;
                }
            }
            else if (activeMode == Mode.Touch && Input.touchCount == touchCount)
            {
                // With the right number of touches present, the tap completes when one of them
                // ends; touches that are still held just keep the wait going.
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Ended)
                    {
                        yield break;
                    }
                }
            }
            else if (activeMode == Mode.Touch && Input.touchCount > 0)
            {
                // Any other nonzero touch count cancels the gesture.
                cancelled = true;
                yield break;
            }
            yield return null;
        }
    }

    bool IsOtherMouseButton()
    {
        // Checks mouse buttons 0 to 2 except the tracked one; if any of them is held, the gesture
        // is cancelled.
        for (int i = 0; i < 3; ++i)
        {
            if (i != mouseButton && Input.GetMouseButton(i))
            {
                return true;
            }
        }

        return false;
    }
}
