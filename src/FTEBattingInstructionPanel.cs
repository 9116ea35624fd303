/*
 * Shows and hides a batting instruction by playing different tween groups on one UIPlayTween. Both
 * public coroutines set the group and then wait in WaitForPlayTweenToFinish, which plays the tween
 * and yields every frame until its onFinished event clears a local flag.
 */
using System.Collections;

public class FTEBattingInstructionPanel : BasePanel
{
	public UIButton tapButton;

	public UIPlayTween playTween;

	public UILabel instructionMessage;

	public int showTweenGroupIndex = 8;

	public int hideTweenGroupIndex = 7;

	public static FTEBattingInstructionPanel Create()
	{
		return PanelHelper.Create<FTEBattingInstructionPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(tapButton);
		return clickListener;
	}

	public IEnumerator ShowInstruction(string instruction)
	{
		instructionMessage.text = instruction;
		playTween.tweenGroup = showTweenGroupIndex;
		yield return StartCoroutine(WaitForPlayTweenToFinish());
	}

	public IEnumerator HideInstructions()
	{
		playTween.tweenGroup = hideTweenGroupIndex;
		yield return StartCoroutine(WaitForPlayTweenToFinish());
	}

	private IEnumerator WaitForPlayTweenToFinish()
	{
		// The flag is local to each call, so each wait reacts only to the finish handler that it
		// registered.
		bool waitForTween = true;
		EventDelegate.Add(playTween.onFinished, delegate
		{
			waitForTween = false;
		});
		playTween.Play(true);
		while (waitForTween)
		{
			yield return null;
		}
	}
}
