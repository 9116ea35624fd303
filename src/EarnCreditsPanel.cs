/*
 * Shows the earn-credits menu with offers, videos and survey buttons. Init fills the descriptions,
 * with the video reward amount taken from the app config. SetCampaigns adds the survey count and
 * total reward when there are surveys, and the animation coroutines play a chosen tween group and
 * wait for it to finish.
 */
using System.Collections;
using System.Collections.Generic;

public class EarnCreditsPanel : BasePanel
{
	[UnityEngine.Header("Buttons")]
	public UIButton offersButton;
	public UIButton videosButton;
	public UIButton surveyButton;
	[UnityEngine.Header("Labels")]
	public UILabel videosDescription;
	public UILabel offersDescription;
	public UILabel surveyDescription;
	public UILabel campaignsCount;
	[UnityEngine.Header("Tweens")]
	public UIPlayTween playTween;
	/// <summary>
	/// Tween group numbers on playTween, set in the Inspector; AnimateIn and AnimateOut each play
	/// one of them forward.
	/// </summary>
	public int introIOSTweenGroup;
	public int fadeOutTweenGroup;

	public EarnCreditsPanel()
	{
	}

	public static EarnCreditsPanel Create()
	{
		return PanelHelper.Create<EarnCreditsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(this.offersButton);
		clickListener.Attach(this.videosButton);
		clickListener.Attach(this.surveyButton);
		return clickListener;
	}

	/// <summary>
	/// Only the videos text expands the reward tag from the app config; the other two descriptions
	/// use their strings with no tags.
	/// </summary>
	public void Init()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("rewardAmount", AppConfigRepository.instance.AppConfigVars.supersonic.rewardAmount.ToString());
		this.videosDescription.text = StringTable.GetExpandedString("earnCreditsPanel.videosDescription", dictionary);
		this.offersDescription.text = StringTable.GetExpandedString("earnCreditsPanel.offersDescription");
		this.surveyDescription.text = StringTable.GetExpandedString("earnCreditsPanel.surveyDescription");
	}

	public void SetCampaigns(PeanutLabsCampaignResult campaigns)
	{
		// With no survey, the count label is left unchanged, so it keeps whatever text it already
		// had.
		if (campaigns == null || campaigns.surveys == null || campaigns.surveys.count <= 0)
		{
			return;
		}

		// The localized format gets the survey count as argument 0 and the total reward as
		// argument 1.
		this.campaignsCount.text = string.Format(StringTable.GetExpandedString("peanutlabs.campaignCount"), campaigns.surveys.count.ToString(), campaigns.surveys.total_reward.ToString());
	}

	/// <summary>
	/// Waits, through a nested coroutine, until the intro tween group has finished playing forward.
	/// </summary>
	public IEnumerator AnimateIn()
	{
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, this.introIOSTweenGroup , AnimationOrTween.Direction.Forward));
	}

	public IEnumerator AnimateOut()
	{
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, this.fadeOutTweenGroup , AnimationOrTween.Direction.Forward));
	}
}
