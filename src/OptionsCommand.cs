/*
 * Runs the options menu: it creates a back-only nav handle and the options panel, then loops over
 * taps, choosing the action by the tapped object's name. Restore and log-out both open
 * AccountLogoutPanel, may bind an email first, and on success set result to Logout and exit.
 * Restore reaches that point through LoginCommand, while log-out clears stored login preferences.
 * Other buttons open URLs or run child commands with the options panel hidden. The back button and
 * ButtonBack exit with the default result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionsCommand : TypedBaseCommand<OptionsCommand>
{
	/// <summary>
	/// Close is the default value, so any exit that does not assign Logout reports Close.
	/// </summary>
	public enum Result
	{
		Close,
		Logout
	}

	public Result result { get; private set; }

	private BindEmailCommand bindEmailCommand;

	private ConfirmationCommand confirm;

	private OptionsPanel optionsPanel;

	private AccountLogoutPanel logoutPanel;

	private BackdropPanel backdropPanel;

	private MenuNavCommand.NavHandle navHandle;

	public static OptionsCommand Create(BaseCommand parent, BackdropPanel backdropPanel)
	{
		OptionsCommand result = TypedBaseCommand<OptionsCommand>.Create(parent);
		result.backdropPanel = backdropPanel;
		return result;
	}

	protected override void OnRun()
	{
		StartCoroutine(Options());
	}

	private IEnumerator Options()
	{
		CreateHandle();
		optionsPanel = OptionsPanel.Create();
		optionsPanel.Init();
		ClickListener click = optionsPanel.CreateClickListener();
		while (true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();
			// Buttons are matched by GameObject name, so renaming a button in its prefab silently
			// disables its case.
			switch (((Object)clickTarget).name)
			{
			case "Button01RestoreAccount":
			{
				// Nav buttons are hidden while the account panel is open, and back-only navigation
				// is restored on every path that returns to the menu.
				ShowEmptyHandle();
				logoutPanel = AccountLogoutPanel.Create();
				logoutPanel.Init();
				ClickListener restoreClick = logoutPanel.CreateClicklistener();
				yield return StartCoroutine(restoreClick);
				GameObject restoreTarget = restoreClick.Pop();
				logoutPanel.Destroy();
				if (restoreTarget == logoutPanel.cancelButton.gameObject || restoreTarget == logoutPanel.boundCancelButton.gameObject)
				{
					ShowBackOnlyHandle();
					break;
				}
				// Save binds an email first, and a failed bind returns to the menu. A target that
				// is neither cancel nor save goes straight on to login.
				if (restoreTarget == logoutPanel.saveButton.gameObject)
				{
					yield return StartCoroutine(BindAccount());
					if (bindEmailCommand.result != BindEmailCommand.Result.Ok)
					{
						ShowBackOnlyHandle();
						break;
					}
				}
				// Only a successful login ends the options menu with Logout. A failed login leaves
				// the menu open.
				LoginCommand loginCommand = TypedBaseCommand<LoginCommand>.Create(this);
				yield return StartCoroutine(loginCommand.RunAndWait());
				loginCommand.Destroy();
				if (loginCommand.result != LoginCommand.Result.Ok)
				{
					ShowBackOnlyHandle();
				}
				else
				{
					result = Result.Logout;
					Exit();
				}
				break;
			}
			case "Button02SaveAccount":
				yield return StartCoroutine(BindAccount());
				break;
			case "Button03Help":
				Application.OpenURL(EnvironmentConfig.instance.userInteraction.help);
				break;
			case "Button04LogOut":
			{
				ShowEmptyHandle();
				logoutPanel = AccountLogoutPanel.Create();
				logoutPanel.Init();
				ClickListener logoutClick = logoutPanel.CreateClicklistener();
				yield return StartCoroutine(logoutClick);
				GameObject logoutTarget = logoutClick.Pop();
				logoutPanel.Destroy();
				if (logoutTarget == logoutPanel.cancelButton.gameObject || logoutTarget == logoutPanel.boundCancelButton.gameObject)
				{
					ShowBackOnlyHandle();
					break;
				}
				if (logoutTarget == logoutPanel.saveButton.gameObject)
				{
					yield return StartCoroutine(BindAccount());
					if (bindEmailCommand.result != BindEmailCommand.Result.Ok)
					{
						ShowBackOnlyHandle();
						break;
					}
				}
				// Forgets the stored user ids and suppresses automatic login, cancels the pitcher
				// regeneration notification and resets the product list, and only then reports
				// Logout.
				PlayerPrefsHelper.RemovePref("user.id");
				PlayerPrefsHelper.RemovePref("user.did");
				PlayerPrefsHelper.SetBool("game.center.skipautologin", true);
				NotificationLogic.CancelPitcherRegenerationNotification();
				PurchaseLogic.ResetProductListAtLogout();
				result = Result.Logout;
				Exit();
				break;
			}
			case "Button05Privacy":
				Application.OpenURL(EnvironmentConfig.instance.userInteraction.privacy);
				break;
			case "Button06Terms":
				Application.OpenURL(EnvironmentConfig.instance.userInteraction.terms);
				break;
			case "Button07Contact":
				ApplicationLogic.OpenHelpRequestUrl("Profile-SendFeedback");
				break;
			// Both platform button names open the same achievements view.
			case "Button8GameCenter":
			case "Button8GooglePlay":
				AchievementManager.instance.ShowView();
				break;
			case "Button9Loyalty":
				yield return StartCoroutine(TORRIFENLoyalty());
				break;
			case "ButtonBack":
				Exit();
				break;
			case "ButtonSwingTraining":
				yield return StartCoroutine(SwingTraining());
				break;
			}
		}
	}

	/// <summary>
	/// The command is kept in a field because the restore and log-out cases read its result after
	/// this coroutine returns. Labels are refreshed only after a successful bind.
	/// </summary>
	private IEnumerator BindAccount()
	{
		optionsPanel.Hide(hide: true);
		bindEmailCommand = TypedBaseCommand<BindEmailCommand>.Create(this);
		yield return StartCoroutine(bindEmailCommand.RunAndWait());
		bindEmailCommand.Destroy();
		optionsPanel.Hide(hide: false);
		if (bindEmailCommand.result == BindEmailCommand.Result.Ok)
		{
			optionsPanel.RefreshLabels();
		}
	}

	private IEnumerator TORRIFENLoyalty()
	{
		optionsPanel.Hide(hide: true);
		LoyaltyBonusCommand loyaltyBonusCommand = TypedBaseCommand<LoyaltyBonusCommand>.Create(this);
		yield return StartCoroutine(loyaltyBonusCommand.RunAndWait());
		loyaltyBonusCommand.Destroy();
		optionsPanel.RefreshLoyaltyButton();
		optionsPanel.Hide(hide: false);
	}

	/// <summary>
	/// Swing training receives the backdrop, so the backdrop is explicitly shown again along with
	/// the options panel.
	/// </summary>
	private IEnumerator SwingTraining()
	{
		optionsPanel.Hide(hide: true);
		SwingTrainingCommand swingTrainingCommand = SwingTrainingCommand.CreateNoCoinAwards(this, backdropPanel);
		yield return StartCoroutine(swingTrainingCommand.RunAndWait());
		swingTrainingCommand.Destroy();
		backdropPanel.Hide(hide: false);
		optionsPanel.Hide(hide: false);
	}

	private void ShowEmptyHandle()
	{
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	private void ShowBackOnlyHandle()
	{
		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	private void OnBackButton()
	{
		Exit();
	}

	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

	/// <summary>
	/// The logout panel is destroyed here too, for the case where the command is torn down while
	/// that panel is still open.
	/// </summary>
	protected override void OnDestroy()
	{
		if (optionsPanel != null)
		{
			optionsPanel.Destroy();
		}
		if (logoutPanel != null)
		{
			logoutPanel.Destroy();
		}
	}
}
