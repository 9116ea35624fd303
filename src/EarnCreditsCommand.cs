/*
 * Runs the earn-free-currency screen. It builds a panel whose video and offer buttons are enabled
 * only when their providers report that they are enabled. It loads survey campaigns into the
 * panel, animates it in, and then loops on clicks, opening the offer wall, a rewarded video or the
 * survey center. The back handler sets isExiting and starts UpdateBalances, which refreshes the
 * balance if anything may have earned currency, animates the panel out and exits. After a survey
 * visit, refreshCampaigns makes the app reload the campaign list when it resumes from a pause.
 */
using UnityEngine;
using System.Collections;

public class EarnCreditsCommand : TypedBaseCommand<EarnCreditsCommand>
{
	EarnCreditsPanel panel;
	/// <summary>
	/// Set by OnBackButton, and it blocks a second exit. The click loop checks it only after a
	/// click has been handled, so the loop ends on its next pass.
	/// </summary>
	bool isExiting;
	/// <summary>
	/// Set by any action that may have credited the user. Only when it is set does UpdateBalances
	/// send a balance request.
	/// </summary>
	bool updateBalanceOnExit;
	/// <summary>
	/// Set after opening surveys and cleared after each campaign fetch, so resuming the app
	/// refetches campaigns only after a survey visit.
	/// </summary>
	bool refreshCampaigns;
	MenuNavCommand.NavHandle navHandle;

	protected override void OnRun()
	{
		StartCoroutine(EarnCredits());
	}

	void CreatePanel()
	{
		panel = EarnCreditsPanel.Create();
		panel.Init();

		panel.videosButton.isEnabled = TorrifenSupersonicManager.instance.isRewardedVideoEnabled;
		panel.offersButton.isEnabled = TrialPayManager.Instance.isEnabled;
	}

	void DestroyPanel()
	{
		if (panel != null)
		{
			panel.Destroy();
			panel = null;
		}
	}

	IEnumerator EarnCredits()
	{
		CreatePanel();
		// Campaigns load before the panel animates in. A failed fetch shows no message and leaves
		// the panel without campaigns.
		yield return StartCoroutine(PeanutLabsCampaigns());
		yield return StartCoroutine(panel.AnimateIn());
		// The back handle is registered only after the entry animation has finished.
		CreateHandle();

		var click = panel.CreateClicklistener();

		while (!isExiting)
		{
			yield return StartCoroutine(click.WaitForClick());

			var clickTarget = click.Pop();

			if (clickTarget == panel.offersButton.gameObject)
			{
				yield return StartCoroutine(ShowOfferWall());
			}

			if (clickTarget == panel.videosButton.gameObject)
			{
				yield return StartCoroutine(ShowRewardedVideo());
			}

			if (clickTarget == panel.surveyButton.gameObject)
			{
				yield return StartCoroutine(ShowSurveys());
			}
		}
	}

	IEnumerator PeanutLabsCampaigns()
	{
		var campaignRequest = new PeanutLabsCampaignRequest();
		var erc = ExecuteRequestCommand.Create(this, campaignRequest, "Retrieving Campaigns to earn free gold");
		erc.showFailureMessage = false;
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		refreshCampaigns = false;

		if (erc.result == ExecuteRequestCommand.Result.Success)
		{
			panel.SetCampaigns(campaignRequest.response);
		}
	}

	IEnumerator ShowOfferWall()
	{
		// The offer wall opens outside this coroutine, so the balance is marked for refresh
		// without knowing whether anything was earned.
		TrialPayManager.Instance.OpenTrialPayCampaign();
		yield return null;
		updateBalanceOnExit = true;
	}

	IEnumerator ShowRewardedVideo()
	{
		var c = ShowRewardedVideoCommand.Create(this);
		yield return StartCoroutine(c.RunAndWait());
		c.Destroy();

		// Only a positive total reward marks the balance for refresh, so a video that paid nothing
		// leaves it alone.
		if (c.totalRewardAmount > 0)
		{
			updateBalanceOnExit = true;
		}
	}

	IEnumerator UpdateBalances()
	{
		if (updateBalanceOnExit)
		{
			var gbr = new GetBalanceRequest();
			var erc = ExecuteRequestCommand.Create(this, gbr, "Updating balance...");
			yield return StartCoroutine(erc.RunAndWait());
			erc.Destroy();

			if (erc.result == ExecuteRequestCommand.Result.Success)
			{
				UserLogic.BalanceUpdate(gbr.response.result);
			}
		}

		// The panel animates out whether or not the balance request succeeded.
		yield return StartCoroutine(panel.AnimateOut());
		Exit();
	}

	IEnumerator ShowSurveys()
	{
		PeanutLabsManager.openRewardsCenterWithAppId(EnvironmentConfig.instance.peanutLabs.appId, EnvironmentConfig.instance.peanutLabs.appKey, ApplicationSession.Instance.activeUser.userId.ToString());
		yield return null;
		updateBalanceOnExit = true;
		refreshCampaigns = true;
	}

	void OnBackButton()
	{
		if (isExiting) return;
		isExiting = true;
		StartCoroutine(UpdateBalances());
	}

	void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		DestroyPanel();
		base.OnExit();
	}
	
	void OnApplicationPause(bool isPaused)
	{
		// Campaigns are fetched again only on resume (isPaused false) and only after a survey
		// visit has set refreshCampaigns.
		if (!isPaused)
		{
			if (refreshCampaigns)
			{
				StartCoroutine(PeanutLabsCampaigns());
			}
		}
	}

	protected override void OnDestroy()
	{
		// DestroyPanel nulls the field, so calling it here after OnExit already ran does nothing.
		DestroyPanel();
	}
}
