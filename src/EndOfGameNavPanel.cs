/*
 * Wraps the end-of-game Next button: the show and hide coroutines each play one tween group and
 * wait for it, and PlaySound plays whichever sound is current.
 */
using System.Collections;

public class EndOfGameNavPanel : BasePanel
{
	public UIButton nextButton;

	public UIPlaySound defaultButtonSound;
	public UIPlaySound collectButtonSound;
	public UIPlaySound currentSoundToPlay;

	public UIPlayTween playTween;

	public int showNextButtonTweenGroup = 101;
	public int hideNextButtonTweenGroup = 102;

	public static EndOfGameNavPanel Create()
	{
		EndOfGameNavPanel panel = PanelHelper.Create<EndOfGameNavPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
		// The panel starts on the default sound, and other code can point currentSoundToPlay at
		// collectButtonSound before PlaySound is called.
		panel.currentSoundToPlay = panel.defaultButtonSound;
		return panel;
	}

	public ClickListener CreateClickListener()
	{
		ClickListener cl = new ClickListener();
		cl.Attach(nextButton);
		return cl;
	}

	public IEnumerator ShowNextButton()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showNextButtonTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator HideNextButton()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, hideNextButtonTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public void PlaySound()
	{
		currentSoundToPlay.Play();
	}
}
