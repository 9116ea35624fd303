/*
 * Drives the achievements screen. It registers a back-only navigation handle, loads achievement
 * progress from the server, builds the panel, and may run a one-time intro overlay. It then loops
 * on panel clicks, switching tabs or claiming rewards. The nav handle and panel are fields shared
 * by these steps, and the panel is torn down in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;

public class AchievementCommand : TypedBaseCommand<AchievementCommand> {

	AchievementPanel achievementPanel;
	MenuNavCommand.NavHandle navHandle;

	/// <summary>
	/// The handle is registered before any loading starts, so the back button can exit the command
	/// during the server request.
	/// </summary>
	protected override void OnRun() {
		CreateHandle();
		StartCoroutine(Achievements());
	}

	private IEnumerator Achievements() {
		yield return StartCoroutine(GetAchievementsProgress());
		CreatePanel();
		// Yielding a plain value waits one frame, giving the new panel a frame before the intro
		// overlay or click handling starts.
		yield return 1;
		if(AchievementLogic.ShowAchievementsFTE) {
			yield return StartCoroutine(ShowFTE());
		}
		ClickListener click = achievementPanel.CreateClicklistener();
		// The loop has no break of its own; it runs until the command's coroutines stop.
		while(true) {
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();
			// A toggle click switches tabs only when the toggle ends up on, so clicking the tab
			// already shown does nothing.
			if(clickTarget == achievementPanel.generalToggle.gameObject && achievementPanel.generalToggle.value) {
				achievementPanel.ShowGeneralAchievements();
			}
			if(clickTarget == achievementPanel.gameToggle.gameObject && achievementPanel.gameToggle.value) {
				achievementPanel.ShowGameAchievements();
			}
			if(clickTarget == achievementPanel.leagueToggle.gameObject && achievementPanel.leagueToggle.value) {
				achievementPanel.ShowLeagueAchievements();
			}
			// Every click reaches here, including toggle clicks; HandleAchievement returns at once
			// unless the target carries an AchievementCollectButton.
			yield return StartCoroutine(HandleAchievement(clickTarget));
		}
	}

	private void CreateHandle() {
		navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle());
		navHandle.onBack = OnBackButton;
		navHandle.creator = gameObject.name;
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	private void CreatePanel() {
		achievementPanel = AchievementPanel.Create();
		achievementPanel.Init();
		achievementPanel.ShowGeneralAchievements();
	}

	private IEnumerator GetAchievementsProgress() {
		GetAchievementsProgressRequest progressRequest = new GetAchievementsProgressRequest();
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, progressRequest, "Getting Achievement Progress");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		// On failure Exit is called and the coroutine stops after yielding, without reading the
		// response.
		if(erc.result != ExecuteRequestCommand.Result.Success) {
			Exit();
			yield return 1;
			yield break;
		}
		AchievementLogic.HandleAchievementProgress(progressRequest.response.result);
	}

	private IEnumerator ShowFTE() {
		// The back button is hidden while the intro overlay runs, so the screen cannot be exited
		// mid-intro, and it is restored afterwards.
		HideNav();
		AchievementsFTEPanel achievementFTEPanel = AchievementsFTEPanel.Create();
		yield return StartCoroutine(achievementFTEPanel.ShowAchievementCollect());
		// The intro is recorded only after its collect flow has completed.
		AchievementLogic.RecordAchievementFTE();
		achievementFTEPanel.Destroy();
		ShowNav();
	}

	private IEnumerator HandleAchievement(GameObject clickTarget) {
		AchievementCollectButton selectedAchievement = clickTarget.GetComponent<AchievementCollectButton>();
		if(selectedAchievement == null) yield break;
		CollectAchievementRewardRequest collectRequest = new CollectAchievementRewardRequest();
		collectRequest.args.achievementId = selectedAchievement.achievement.id;
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, collectRequest, "Collecting Achievement");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		// On a failed claim, neither the achievement logic nor the panel is updated.
		if(erc.result != ExecuteRequestCommand.Result.Success) yield break;
		// Logic state is updated before the panel, so the panel reflects the already-recorded
		// claim.
		AchievementLogic.HandleCollectedAchievement(collectRequest.response.result);
		achievementPanel.CollectAchievement(collectRequest.response.result);
	}
	
	private void HideNav() {
		navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	private void ShowNav()  {
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	private void OnBackButton() {
		// The handle is released before Exit so the navigation command does not keep a handle
		// whose owner is gone.
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		Exit();
	}

	protected override void OnDestroy() {
		// The panel is still null if the command is destroyed before progress has loaded.
		if(achievementPanel != null) {
			achievementPanel.Destroy();
		}
	}
}
