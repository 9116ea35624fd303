/*
 * Shows the weekly progress reward plaque. Init reads the progress goal and the tier just reached,
 * shows that tier's win count, picks one of three effect sizes from the tier's position and starts
 * a per-frame countdown to the goal's end. ClosePlaque plays the closing tween group and waits for
 * its finish callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class EndOfGameProgressRewardPanel : BasePanel
{
	public GameObject vfxMinorObject;
	public GameObject vfxMajorObject;
	public GameObject vfxSpectacularObject;
	public UIButton collectButton;
	public UILabel winCountLabel;
	public UILabel progressLabel;
	public UIPlayTween playTween;
	public int minorMaxTier = 5;
	public int majorMaxTier = 10;
	public int closePlaqueTweenGroup = 51;

	private DateTime endDelta;
	private bool tweenIsPlaying;
	
	public static EndOfGameProgressRewardPanel Create()
	{
		return PanelHelper.Create<EndOfGameProgressRewardPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}
	
	public ClickListener CreateClicklistener()
	{
		ClickListener cl = new ClickListener();
		cl.Attach(collectButton);
		return cl;
	}

	public void Init()
	{		
		var goal = ApplicationSession.Instance.progressGoal;
		if (ProgressLogic.PreviousTier == null)
		{
			Debug.LogError("Trying to display weekly progress reward for invalid tier.");
		}
		winCountLabel.text = ProgressLogic.PreviousTier.value.ToString();
		// The tier's 1-based position in goal.rewards picks the effect: with the defaults,
		// positions 1 to 5 are minor, 6 to 10 are major and anything above 10 is spectacular.
		ActivateVFX(goal.rewards.IndexOf(ProgressLogic.PreviousTier) + 1);
		// The end time is the goal's current time plus endsOnDelta milliseconds.
		endDelta = goal.now.AddMilliseconds(goal.endsOnDelta);
		StartCoroutine(ProgressTimer());
	}

	public IEnumerator ClosePlaque()
	{
		tweenIsPlaying = true;
		playTween.tweenGroup = closePlaqueTweenGroup;
		EventDelegate.Add(playTween.onFinished, () =>
		{
			tweenIsPlaying = false;
		});
		playTween.Play(true);
		// The finish callback clears the flag and ends this wait.
		while (tweenIsPlaying)
		{
			yield return null;
		}
	}

	void ActivateVFX(int tier)
	{
		if (tier <= minorMaxTier)
		{
			vfxMinorObject.SetActive(true);
		}
		else if (tier <= majorMaxTier)
		{
			vfxMajorObject.SetActive(true);
		}
		else
		{
			vfxSpectacularObject.SetActive(true);
		}
	}
	
	IEnumerator ProgressTimer()
	{
		// The label is refreshed every frame for as long as the panel keeps running this
		// coroutine.
		while (true)
		{
			progressLabel.text = TimeHelper.RemainingDeltaTime(endDelta);
			yield return null;
		}
	}
}
