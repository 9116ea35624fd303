/*
 * Controls one navigation button's enabled state and its slide-in or slide-out animation.
 * UpdateVisual ignores requests for other button types, sets the button's enabled flag, then calls
 * ShowLabel or HideLabel. Those act only when the stored state actually changes, copy the show or
 * hide template onto the single working TweenPosition, and play it through UIPlayTween.
 */
using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
[RequireComponent(typeof(UIPlayTween))]
public class NavigationEntry : MonoBehaviour
{
    public MenuNavCommand.ButtonState state;
    public UIPlayTween playTween;
    public TweenPosition tweenPosition;
    public TweenPosition tweenHide;
    public TweenPosition tweenShow;
    public MenuNavCommand.ButtonType buttonType;
    public UIButton button;
    public UIButton Button { get { return button; } }

    public void UpdateVisual(MenuNavCommand.ButtonType requested, MenuNavCommand.ButtonState state, System.Action callback)
    {
        // Requests for other button types are ignored, so every entry can receive the same call
        // and only the matching one reacts.
        if (requested != buttonType)
            return;

        UpdateButton(state);

        if (state == MenuNavCommand.ButtonState.Hidden)
            HideLabel(state);
        else
            ShowLabel(state);
    }

    public void UpdateButton(MenuNavCommand.ButtonState buttonState)
    {
        if (button != null)
        {
            // Only Disabled turns the button off; Hidden and Visible both leave it enabled.
            button.isEnabled = buttonState == MenuNavCommand.ButtonState.Disabled ? false : true;
        }
    }

    public void HideLabel(MenuNavCommand.ButtonState requested)
    {
        // Only a Visible entry animates out, so repeated hide calls do not replay the tween.
        if (state == MenuNavCommand.ButtonState.Visible)
        {
            state = MenuNavCommand.ButtonState.Hidden;

            CloneTween(tweenHide);
            playTween.Play(true);
        }
    }

    public void ShowLabel(MenuNavCommand.ButtonState requested)
    {
        if (state != MenuNavCommand.ButtonState.Visible)
        {
            state = MenuNavCommand.ButtonState.Visible;

            CloneTween(tweenShow);
            playTween.Play(true);
        }
    }

    private void CloneTween(TweenPosition reference)
    {
        // The group is copied first so the play tween fires the working tween, which is then put
        // in the same group.
        playTween.tweenGroup = reference.tweenGroup;

        tweenPosition.tweenGroup = playTween.tweenGroup;
        Vector3 tmp = tweenPosition.value;
        Vector3 tmpCopy = reference.from;
        // The start keeps the current x, so an interrupted slide resumes from where it is: at
        // x=120 with template from (0,50,0), from becomes (120,50,0).
        tmpCopy.x = tmp.x;
        tweenPosition.from = tmpCopy;
        tweenPosition.to = reference.to;

        tweenPosition.animationCurve = reference.animationCurve;
        tweenPosition.duration = reference.duration;
        tweenPosition.delay = reference.delay;
    }

}
