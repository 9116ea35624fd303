using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Lets the player pick one of several suggested opponents (leagues mode). Fetches the
/// suggestions, shows them on a SelectOpponentPanel and waits for a pick; the player can view an
/// opponent's team or pay for a fresh set. Back is the parent's nav handle; this command ends
/// with Result Back only when no opponents can be shown.
/// </summary>
public class OpponentSelectionCommand : TypedBaseCommand<OpponentSelectionCommand>
{
	public enum CommandResult
	{
		Back,
		Next,
	}

	public CommandResult Result { get; private set; }
	public GameData gameData { get; private set; }

	MenuNavCommand.NavHandle navHandle;
	SelectOpponentPanel selectPanel;

	public static OpponentSelectionCommand Create(BaseCommand parent, GameData gameData, MenuNavCommand.NavHandle navHandle)
	{
		OpponentSelectionCommand command = Create(parent);
		command.gameData = gameData;
		command.navHandle = navHandle;
		return command;
	}

	protected override IEnumerator RunInternal()
	{
		FindOpponentsRequest findRequest = new FindOpponentsRequest();
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, findRequest, "Finding Opponents");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Result = CommandResult.Back;
			yield break;
		}

		OpponentListResult opponentList = findRequest.response.result;
		OpponentLogic.HandleOpponentTeams(gameData, opponentList.opponents, opponentList.newOpponentsPrice);

		if (gameData.suggestedOpponents.Count == 0)
		{
			ConfirmationCommand confirm = OpponentLogic.NoOpponents(this);
			yield return StartCoroutine(confirm.RunAndWait());
			confirm.Destroy();
			Result = CommandResult.Back;
			yield break;
		}

		selectPanel = SelectOpponentPanel.Create();
		ClickListener click = selectPanel.CreateClicklistener();
		selectPanel.Init(gameData);

		while (true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			if (clickTarget == selectPanel.newOpponentsButton.gameObject)
			{
				yield return StartCoroutine(NewOpponents());
			}
			else
			{
				SelectOpponentEntry entry = clickTarget.GetComponentInParent<SelectOpponentEntry>();
				if (entry != null && clickTarget == entry.opponentButton.button.gameObject)
				{
					yield return StartCoroutine(SelectOpponent(entry));
					Result = CommandResult.Next;
					yield break;
				}
				if (entry != null && clickTarget == entry.teamInfoButton.infoButton.gameObject)
				{
					yield return StartCoroutine(ViewTeam(entry.Opponent.team.teamId));
				}
			}

			// Clicks made while a request or another screen was running are dropped.
			click.PopAll();
		}
	}

	/// <summary>
	/// The picked opponent goes into the game data with its scouting biases; an opponent with a
	/// league position is in the player's league group, so it shares the player's division.
	/// </summary>
	IEnumerator SelectOpponent(SelectOpponentEntry entry)
	{
		SetNavigationAllowed(false);

		OpponentLogic.OpponentTeam opponent = entry.opponentButton.opponentTeam;
		gameData.opponent = opponent.team;
		gameData.battingBias = opponent.battingBias;
		gameData.pitchingBias = opponent.pitchingBias;
		gameData.position = opponent.team.leagueGroupPosition.GetValueOrDefault(0);
		var leagueMember = ApplicationSession.Instance.leagueMember;
		gameData.division = opponent.team.leagueGroupPosition.HasValue && leagueMember != null ? leagueMember.division : LeagueDivision.None;

		yield return StartCoroutine(selectPanel.Exit(opponent.team.teamId));
		yield return StartCoroutine(entry.ExitSelected());
	}

	/// <summary>
	/// Replaces the suggestions with a fresh set bought with basic currency; without enough
	/// currency the insufficient-funds prompt is shown instead.
	/// </summary>
	IEnumerator NewOpponents()
	{
		if (!OpponentLogic.CanGetNewOpponents)
		{
			InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Basic, selectPanel);
			yield return StartCoroutine(fundsCommand.RunAndWait());
			fundsCommand.Destroy();
			yield break;
		}

		SetNavigationAllowed(false);
		selectPanel.DeactivateNewOpponents();

		PurchaseNewOpponentsRequest purchaseRequest = new PurchaseNewOpponentsRequest();
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, purchaseRequest, "Finding New Opponents");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result == ExecuteRequestCommand.Result.Success)
		{
			PurchaseNewOpponentsResult result = purchaseRequest.response.result;
			UserLogic.BalanceUpdate(result.balance);
			OpponentLogic.HandleOpponentTeams(gameData, result.opponents, result.newOpponentsPrice);
			yield return StartCoroutine(selectPanel.RefreshOpponents(gameData));
		}

		selectPanel.ActivateNewOpponents();
		SetNavigationAllowed(true);
	}

	IEnumerator ViewTeam(long teamId)
	{
		selectPanel.Hide(true);

		OpponentTeamCommand teamCommand = OpponentTeamCommand.Create(this, teamId, OpponentTeamCommand.PermissionFlags.CanViewClubhouse);
		yield return StartCoroutine(teamCommand.RunAndWait());
		teamCommand.Destroy();

		selectPanel.Hide(false);
	}

	/// <summary>
	/// Locks the parent's back button while a purchase or the pick runs.
	/// </summary>
	void SetNavigationAllowed(bool allowed)
	{
		if (navHandle == null)
		{
			return;
		}
		if (allowed)
		{
			navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		}
		else
		{
			navHandle = MenuNavCommand.TemplateDisallowNavigation(navHandle);
		}
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	protected override void OnDestroy()
	{
		if (selectPanel != null)
		{
			selectPanel.Destroy();
		}
	}
}
