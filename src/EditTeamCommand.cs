/*
 * Lets the user edit the team. A panel is seeded from the active user's team, and a click loop
 * then either hands control to a logo-picker child command or validates and saves the name and
 * location. Saving spends a team-rename token if the user has any; otherwise it costs premium
 * currency, whose price is checked first, sending the user to an insufficient-funds flow if they
 * are short. After a successful save, the local team and balance are updated and the nav bar's
 * currency display is refreshed to match the remaining tokens. activeCommand tracks the running
 * logo picker so back presses and completion callbacks know whether to close it or exit.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO;
using Baseball.DAO.Results;

public class EditTeamCommand : TypedBaseCommand<EditTeamCommand>
{
	public enum Result
	{
		Failed,
		Ok,
	}

	/// <summary>
	/// Holds the logo picker while it runs. HandleOnComplete and OnBackButton check it to choose
	/// between returning to the panel and exiting.
	/// </summary>
	BaseCommand activeCommand;
	TeamEditPanel.TeamSettings teamParameters;
	TeamEditPanel teamPanel;
	string teamName;
	string location;
	string logo;
	string primaryColor;
	string secondaryColor;
	MenuNavCommand.NavHandle navHandle;

	public Result result { get; private set; }
	
	public EditTeamCommand()
	{
	}

	protected override void OnRun()
	{
		CreateHandle();
		StartCoroutine(EditTeam());
	}

	IEnumerator EditTeam()
	{
		var team = ApplicationSession.Instance.activeUser.team;

		teamParameters = new TeamEditPanel.TeamSettings();
		teamParameters.teamName = team.name;
		teamParameters.location = team.location;
		teamParameters.logo = team.logoSku;
		teamParameters.primaryColor = team.primaryColor;
		teamParameters.secondaryColor = team.secondaryColor;

		teamPanel = TeamEditPanel.Create();
		teamPanel.Init(teamParameters);

		var click = teamPanel.CreateClicklistener();
		
		// The loop has no exit condition, so leaving the screen goes through OnBackButton or
		// HandleOnComplete calling Exit.
		while (true)
		{
			yield return StartCoroutine(click);
			var clickTarget = click.Pop();
			
			if (clickTarget == teamPanel.changeLogoButton.gameObject)
			{
				// The panel is hidden, not destroyed, so HandleOnComplete or OnBackButton can show
				// it again with Hide(false).
				teamPanel.Hide(true);
				var logoCommand = TeamLogoCommand.Create(this, teamParameters, true);
				logoCommand.OnComplete += HandleOnComplete;
				activeCommand = logoCommand;
				logoCommand.Run();
			} 
			else if (clickTarget == teamPanel.currencyEditButton.gameObject ||
					 clickTarget == teamPanel.tokenEditButton.gameObject)
			{
				yield return StartCoroutine(SaveTeamNameChange());
			}
		}
	}

	void HandleOnComplete(BaseCommand command)
	{
		if (activeCommand == null)
		{
			Exit();
		}
		command.Destroy();

		if (activeCommand is TeamLogoCommand)
		{
			var logoCommand = activeCommand as TeamLogoCommand;

			// A logo is applied only when the picker ended with Save and produced a non-empty sku.
			// Otherwise the panel is just shown again.
			if (logoCommand.CommandResult == TeamLogoCommand.Result.Save &&
				!string.IsNullOrEmpty(logoCommand.logoSku))
			{
				teamPanel.SetLogo(logoCommand.logoSku);
			}

			teamPanel.Hide(false);
		}
		
		activeCommand = null;
	}

	/// <summary>
	/// Returns false when the name or location is null, empty or whitespace. Otherwise it stores
	/// auto-capitalized copies in teamParameters, which the rename request then reads.
	/// </summary>
	bool ValidateTeamParameters()
	{
		// Reads the panel's current values, replacing the settings the panel was seeded with.
		teamParameters = teamPanel.TeamParameters;

		if (StringHelper.IsNullOrWhiteSpace(teamParameters.teamName) ||
		    StringHelper.IsNullOrWhiteSpace(teamParameters.location))
		{
			return false;
		}

		teamParameters.teamName = StringHelper.AutoCapitalize(teamParameters.teamName);
		teamParameters.location = StringHelper.AutoCapitalize(teamParameters.location);
		return true;
	}

	IEnumerator SaveTeamNameChange()
	{
		if (!ValidateTeamParameters())
		{
			var command = GenericPopupCommand.CreatePopupAndRunCommand(this, "popupValidateTeamNameFailed");
			yield return StartCoroutine(command);
			// After a rejected name, the panel reverts to the original values once the popup has
			// finished.
			teamPanel.ResetToOriginalValues();
			yield break;
		}

		// Tokens take priority. With a balance of 1 or more, a token is spent and no premium check
		// is made; at 0, the rename is paid for in premium currency.
		var currencyType = ApplicationSession.Instance.activeUser.balance.teamRenameBalance > 0
							? CurrencyType.TeamRenameToken
							: CurrencyType.Premium;

		if (currencyType == CurrencyType.Premium)
		{
			bool hasEnoughCurrency = GameLogic.HasEnoughCurrency(ApplicationSession.Instance.settings.teamRenamePrice, CurrencyType.Premium);

			// If the user is short of premium currency, the insufficient-funds flow runs and the
			// save is dropped, and the panel keeps the edited values.
			if (!hasEnoughCurrency)
			{
				var fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Premium);

				yield return StartCoroutine(fundsCommand.RunAndWait());
				fundsCommand.Destroy();
				yield break;
			}
		}

		var renameTeamRequest = new RenameTeamRequest();
		renameTeamRequest.args.name = teamParameters.teamName;
		renameTeamRequest.args.location = teamParameters.location;
		renameTeamRequest.args.currencyType = currencyType;

		var erc = ExecuteRequestCommand.Create(this, renameTeamRequest, "SAVING TEAM NAME");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		// On failure only an error is logged, and the local team data and balance stay unchanged.
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Debug.LogError("SAVING TEAM NAME FAILED");
			yield break;
		}

		UserLogic.TeamUpdate(teamParameters);
		// The server's balance result replaces the local one, whichever currency was spent.
		UserLogic.BalanceUpdate(renameTeamRequest.response.result);
		teamPanel.OnTeamNameSaved();
		// Spending the last token switches the nav bar to show premium currency, since the next
		// rename would cost premium.
		UpdateHandle();
	}

	void OnBackButton()
	{
		if (activeCommand == null)
		{
			Exit();
		}
		else
		{
			activeCommand.Destroy();
			teamPanel.Hide(false);
		}
	}

	void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle.backButtonState = MenuNavCommand.ButtonState.Enabled;
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);

		// Premium currency is shown only when the user has no rename tokens left.
		if (ApplicationSession.Instance.activeUser.balance.teamRenameBalance == 0)
		{
			navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
			navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Premium;
		}

		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	/// <summary>
	/// Applies the same rule as CreateHandle, and also clears the currency display when tokens
	/// remain.
	/// </summary>
	void UpdateHandle()
	{
		var hasTeamRenameBalance = ApplicationSession.Instance.activeUser.balance.teamRenameBalance > 0;

		if (!hasTeamRenameBalance)
		{
			navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
			navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Premium;
		}
		else
		{
			navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
			navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
		}

		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

	protected override void OnDestroy()
	{
		if (teamPanel != null)
			teamPanel.Destroy();
	}
}
