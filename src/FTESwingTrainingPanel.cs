/*
 * Drives the swing training screen's messages: a welcome header, batting feedback, and a game
 * intro that waits for input. ShowBattingFeedback also turns on a full-panel button, which
 * BattingFeedbackClicklistener listens to, so a tap anywhere answers the feedback.
 * HideBattingFeedback or ReleaseFullScreenCollider turn that button off again. WaitForIntro plays
 * the intro tween, waits on a listener for the intro click area, and then hides the intro.
 */
using System.Collections;
using UnityEngine;

public class FTESwingTrainingPanel : BasePanel
{
	[Header("Tweens")]
	public int gameIntroMessageTweenGroup = 1001;

	public UILabel headerMessageLabel;

	public UILabel battingFeedbackLabel;

	public UILabel haveAccountButtonLabel;

	public UILabel quitButtonLabel;

	public UILabel skipButtonLabel;

	[Header("Buttons and Colliders")]
	public UIButton fullPanelButton;

	public UIButton haveAccountButton;

	public UIButton skipButton;

	public UIButton nextButton;

	public GameObject introMessageClickArea;

	[Header("SubObjects")]
	public GameObject headerMessage;

	public GameObject battingFeedback;

	public GameObject gameIntroMessage;

	public UIPlayTween playTween;

	public static FTESwingTrainingPanel Create()
	{
		return PanelHelper.Create<FTESwingTrainingPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClickListener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(fullPanelButton);
		clickListener.Attach(haveAccountButton);
		clickListener.Attach(skipButton);
		return clickListener;
	}

	public ClickListener BattingFeedbackClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(fullPanelButton);
		return clickListener;
	}

	/// <summary>
	/// The label is written only when enabling, so disabling keeps the old text. The message
	/// defaults to null.
	/// </summary>
	public void EnableWelcomeMessage(bool enable, string message = null)
	{
		headerMessage.SetActive(enable);
		if (enable)
		{
			headerMessageLabel.text = message;
		}
	}

	public void EnableBattingFeedbackMessage(bool enable, string message = null)
	{
		battingFeedback.SetActive(enable);
		if (enable)
		{
			battingFeedbackLabel.text = message;
		}
	}

	/// <summary>
	/// Unlike EnableBattingFeedbackMessage, this also turns on the full-panel button that catches
	/// taps.
	/// </summary>
	public void ShowBattingFeedback(string message)
	{
		battingFeedback.SetActive(true);
		battingFeedbackLabel.text = message;
		fullPanelButton.gameObject.SetActive(true);
	}

	public void HideBattingFeedback()
	{
		battingFeedback.SetActive(false);
		fullPanelButton.gameObject.SetActive(false);
	}

	public IEnumerator GameIntro()
	{
		bool wait = true;
		gameIntroMessage.SetActive(true);
		playTween.tweenGroup = gameIntroMessageTweenGroup;
		// The handler is added as one-shot, so it runs once when the tween finishes and is then
		// removed.
		EventDelegate.Add(playTween.onFinished, delegate
		{
			wait = false;
		}, true);
		playTween.Play(true);
		while (wait)
		{
			yield return null;
		}
	}

	public IEnumerator WaitForIntro()
	{
		yield return StartCoroutine(GameIntro());
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(introMessageClickArea);
		// The listener runs as a coroutine and is awaited, and the intro is hidden only after it
		// ends.
		yield return StartCoroutine(clickListener);
		gameIntroMessage.SetActive(false);
	}

	public void ReleaseFullScreenCollider()
	{
		// Turns off only the button that catches taps; the feedback message stays visible.
		fullPanelButton.gameObject.SetActive(false);
	}

	public void SetSkipButtonText(string text)
	{
		skipButtonLabel.text = text;
	}

	public void ShowSkipButton(bool show = true)
	{
		skipButton.gameObject.SetActive(show);
	}

	public void ShowNextButton(bool show = true)
	{
		nextButton.gameObject.SetActive(show);
	}
}
