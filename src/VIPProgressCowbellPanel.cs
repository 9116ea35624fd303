/*
 * Announces a new VIP level. Init writes the level into a localized label, and ShowLevelUp and
 * ClosePanel each play one tween group and finish when it does. The continue button is the only
 * control attached to the click listener.
 */
using System.Collections;
using UnityEngine;

public class VIPProgressCowbellPanel : BasePanel
{
	// Buttons
	[Header("Buttons")]
	public UIButton continueButton;

	// Labels
	[Header("Labels")]
	public UILabel level;

	// Tweens
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int showTweenGroup = 71;
	public int hideTweenGroup = 72;

	public static VIPProgressCowbellPanel Create()
	{
		return PanelHelper.Create<VIPProgressCowbellPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener listener = new ClickListener();

		listener.Attach(continueButton);

		return listener;
	}

	//= Init ===========================================================================================================
	public void Init(int newLevel)
	{
		// The localized "vip.levelUp" text serves as a format string whose {0} slot receives the
		// new level, e.g. 4.
		level.text = string.Format(StringTable.GetExpandedString("vip.levelUp"), newLevel);
	}

	public IEnumerator ShowLevelUp()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator ClosePanel()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, hideTweenGroup, AnimationOrTween.Direction.Forward));
	}
}
