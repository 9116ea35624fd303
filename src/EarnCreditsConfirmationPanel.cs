/*
 * Shows a confirmation popup with a reward message and yes or later buttons. Init fills the
 * message, and the tween coroutines let callers wait for the show and hide animations to finish.
 */
using System.Collections;
using System.Collections.Generic;

public class EarnCreditsConfirmationPanel : BasePanel
{
	public UIButton buttonYes;
	public UIButton buttonLater;
	public UILabel labelMessage;
	public UIPlayTween tweenIn;
	public UIPlayTween tweenOut;

	public EarnCreditsConfirmationPanel()
	{
	}

	public static EarnCreditsConfirmationPanel Create()
	{
		return PanelHelper.Create<EarnCreditsConfirmationPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClickListener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(this.buttonYes);
		clickListener.Attach(this.buttonLater);
		return clickListener;
	}

	public void Init(int rewardAmount)
	{
		this.labelMessage.text = this.GetRewardLabel(rewardAmount);
	}

	public IEnumerator TweenIn()
	{
		return EarnCreditsConfirmationPanel.PlayTween(true, this.tweenIn);
	}

	public IEnumerator TweenOut()
	{
		return EarnCreditsConfirmationPanel.PlayTween(true, this.tweenOut);
	}

	/// <summary>
	/// Subscribes a flag-setting callback, plays the tween and yields once per frame until the
	/// tween finishes. The callback is removed afterwards, so repeated plays do not pile up
	/// handlers. If onFinished never fires, this coroutine never ends.
	/// </summary>
	private static IEnumerator PlayTween(bool forward, UIPlayTween tween)
	{
		bool isTweenFinished = false;
		EventDelegate.Callback onTweenFinished = () =>
		{
			isTweenFinished = true;
		};
		EventDelegate.Add(tween.onFinished, onTweenFinished);
		tween.Play(forward);
		while (!isTweenFinished)
		{
			yield return null;
		}
		EventDelegate.Remove(tween.onFinished, onTweenFinished);
	}

	/// <summary>
	/// The number is passed to StringTable as the "rewardAmount" tag, so the localized message
	/// shows it wherever that tag appears.
	/// </summary>
	private string GetRewardLabel(int rewardAmount)
	{
		Dictionary<string, string> expandTags = new Dictionary<string, string>();
		expandTags.Add("rewardAmount", rewardAmount.ToString());
		return StringTable.GetExpandedString("earnCreditsConfirmationPanel.message", expandTags);
	}
}
