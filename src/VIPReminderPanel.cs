/*
 * Shows how far the user is from the next VIP level, using a points-left label and a progress
 * entry spawned under a locator. Init must run first, because it sets the label and creates the
 * entry, and both fill coroutines end at once while no entry exists. FillToLevelComplete animates
 * the bar to full for a level. FillToCurrentProgress animates it to the fill for a new points
 * value and then refreshes the label and the entry.
 */
using System.Collections;
using UnityEngine;

public class VIPReminderPanel : BasePanel
{
	// Prefabs
	[Header("Prefabs")]
	public GameObject vipProgressPrefab;

	// ClickArea
	[Header("ClickArea")]
	public GameObject deepLinkArea;

	// Locators
	[Header("Locators")]
	public GameObject vipProgressLocator;

	// Labels
	[Header("Labels")]
	public UILabel pointsLeft;

	/// <summary>
	/// Set by SetProgress; each Init call adds another instance under the locator, and this field
	/// keeps only the latest one.
	/// </summary>
	private VIPProgressEntry progressEntry;

	//= Static Factory =================================================================================================
	public static VIPReminderPanel Create()
	{
		return PanelHelper.Create<VIPReminderPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	//= Clicks =========================================================================================================
	public ClickListener CreateClicklistener()
	{
		ClickListener listener = new ClickListener();

		listener.Attach(deepLinkArea);

		return listener;
	}

	//= Init ===========================================================================================================
	public void Init()
	{
		SetPointsLeft();
		SetProgress();
	}

	//= Level Up progress ==============================================================================================
	public IEnumerator FillToLevelComplete(int level)
	{
		if (progressEntry == null)
		{
			yield break;
		}

		yield return StartCoroutine(progressEntry.AnimateToFullProgress(level));
	}

	//= Current status progress ========================================================================================
	public IEnumerator FillToCurrentProgress(int newProgressPoints)
	{
		if (progressEntry == null)
		{
			yield break;
		}

		// The progress helper returns the bar's fill from 0 to 1.
		float newProgress = VIPLogic.VipProgressForVipPoints(newProgressPoints);

		yield return StartCoroutine(progressEntry.AnimateToCurrentProgress(newProgress));

		// Runs only after the animation finishes, so the points label and the entry change once
		// the bar has stopped moving.
		UpdateVipStatus();
	}

	private void UpdateVipStatus()
	{
		SetPointsLeft();
		progressEntry.Refresh();
	}

	//= Setters ========================================================================================================
	private void SetPointsLeft()
	{
		pointsLeft.text = VIPLogic.VIPPointsLeftString;
	}

	private void SetProgress()
	{
		GameObject progressObject = NGUITools.AddChild(vipProgressLocator, vipProgressPrefab);

		progressEntry = progressObject.GetComponent<VIPProgressEntry>();
	}
}
