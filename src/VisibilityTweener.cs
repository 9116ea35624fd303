/*
 * Two-state show/hide controller that drives a sibling UIPlayTween by setting its tween group and
 * direction. It calls OnShowFinished or OnHideFinished when the tween completes. State starts
 * Hidden, and Show or Hide does nothing when already in that state.
 */
using UnityEngine;

 [RequireComponent(typeof(UIPlayTween))]
public class VisibilityTweener : MonoBehaviour 
{
	public int showTweenGroup;
	public int hideTweenGroup;
	public bool playShowInReverseToHide;
  
  /// <summary>
  /// Empty default actions let these callbacks be invoked without null checks.
  /// </summary>
  public System.Action OnShowFinished = () => { };
  public System.Action OnHideFinished = () => { };

  VisibilityState state;
  UIPlayTween playTween;

  public enum VisibilityState {
	  Hidden,
	  Visible
  }

  void Awake()
  {
    playTween = GetComponent<UIPlayTween>();
  }

  public bool IsShowing 
  {
    get { return state == VisibilityState.Visible; }
  }

  public void Toggle()
  {
    if (state == VisibilityState.Hidden) 
	  {
      Show();
    }
    else
    {
      Hide();
    }
  }

	public void Show() 
	{
	  if (state == VisibilityState.Hidden) 
	  {
	    state = VisibilityState.Visible;
      playTween.tweenGroup = showTweenGroup;
      // EventDelegate.Set replaces earlier onFinished handlers, so a Hide started mid-Show fires
      // only OnHideFinished.
      EventDelegate.Set(playTween.onFinished, () => {OnShowFinished();});
      playTween.Play(true);
	  }
	}
	
	public void Hide() 
	{
	  if (state == VisibilityState.Visible) 
	  {
	    state = VisibilityState.Hidden;
      // With playShowInReverseToHide set, the show group plays backwards and hideTweenGroup is
      // ignored.
      playTween.tweenGroup = playShowInReverseToHide ? showTweenGroup : hideTweenGroup;
      EventDelegate.Set(playTween.onFinished, () => {OnHideFinished();});
      playTween.Play(playShowInReverseToHide ? false : true);
	  }
	}
}
