/*
 * Picks the opponent for a head-to-head game and reports Back or Next. A deep-link opponent, or
 * disabled leagues, leads to a single-opponent screen; without a deep link, that path first
 * fetches an opponent and its team info from the server. Otherwise the multi-opponent selection
 * screen runs. Server failures set requestFailed and result Back, then exit. The nav buttons and
 * the selection command's completion all end in OnBackButton or OnNextButton, which destroy the
 * active child and exit.
 */
using Baseball;
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class H2HOpponentCommand : TypedBaseCommand<H2HOpponentCommand>
{
	public enum Result
	{
		Back,
		Next
	}

	/// <summary>
	/// Defaults to Back, the first enum value, so only OnNextButton reports Next.
	/// </summary>
	public Result result;
	public GameData gameData;

	PlayGameDeepLink deepLink;
	bool requestFailed;

	BaseCommand activeCommand;
	MenuNavCommand.NavHandle navHandle;

	public static H2HOpponentCommand Create(BaseCommand parent, GameData gameData, PlayGameDeepLink deepLink) 
	{
		H2HOpponentCommand command = TypedBaseCommand<H2HOpponentCommand>.Create (parent);
		command.gameData = gameData;
		command.deepLink = deepLink;

		return command;
	}

	protected override void OnRun()
	{
		CreateHandle ();
		StartCoroutine(Opponent ());
	}

	IEnumerator Opponent()
	{
		// A deep-link opponent skips both server requests; SetDeepLinkData copies it into
		// gameData.
		if(OpponentLogic.HasDeepLinkOpponent(deepLink))
		{
			SingleOpponent ();
			UpdateHandle();
			yield break;
		}

		if (ShowSingleOpponent)
		{
				// If this request fails it calls Exit and sets requestFailed, so the next steps are
				// skipped here, since yield break only ends the inner coroutine.
				yield return StartCoroutine(FindOpponent());
				if (requestFailed)
					yield break;

				// Team info is fetched only when no opponent lineup is present yet.
				if (gameData.opponentLineup==null)
						yield return StartCoroutine(GetTeamInfo());
				if (requestFailed)
					yield break;
	     
               UpdateHandle();		
			   SingleOpponent();
		}
		else
		{
			MultipleOpponents();
		}
	}

	IEnumerator FindOpponent()
	{
		var flr = new FindOpponentRequest();
		var erc = ExecuteRequestCommand.Create (this, flr, "Finding Opponent");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result!=ExecuteRequestCommand.Result.Success)
		{
			Debug.LogError("TEAM LINEUP REQUEST FAILED");
			result = Result.Back;
			requestFailed = true;
			Exit();
			yield break;
		}

		gameData.opponent = flr.response.result;
	}

	void MultipleOpponents()
	{
		UpdateHandle ();
		SelectOpponent();
	}

	IEnumerator GetTeamInfo()
	{
			var lineupRequest = new GetTeamInfoRequest();
			lineupRequest.args.teamId = gameData.opponent.teamId;
			var erc = ExecuteRequestCommand.Create (this, lineupRequest, "Getting Opponent Team and Lineup");
			yield return StartCoroutine(erc.RunAndWait());
			erc.Destroy();
			
			if(erc.result!=ExecuteRequestCommand.Result.Success)
			{
				Debug.LogError("TEAM LINEUP REQUEST FAILED");
				result = Result.Back;
				requestFailed = true;
				Exit();
				yield break;
			}
		
			gameData.opponentLineup = lineupRequest.response.result.lineup;
			var team = lineupRequest.response.result.team;

			// Missing values fall back to division None and group position 0.
			gameData.division = team.leagueDivision.GetValueOrDefault(LeagueDivision.None);
			gameData.position = team.leagueGroupPosition.GetValueOrDefault(0);
	}

	bool ShowSingleOpponent
	{
		get { return (!UserLogic.LeaguesEnabled || OpponentLogic.HasDeepLinkOpponent(deepLink)); }
	}

	void UpdateHandle()
	{
		// Next is visible only in single-opponent mode; the selection screen receives navHandle
		// when it is created.
		navHandle.nextButtonState = ShowSingleOpponent ? MenuNavCommand.ButtonState.Visible :MenuNavCommand.ButtonState.Hidden;
		MenuNavCommand.Instance.UpdateHandle (navHandle);
	}

	void SingleOpponent()
	{
		SetDeepLinkData ();
		SingleOpponentCommand command = SingleOpponentCommand.Create (this, gameData, deepLink);
		activeCommand = command;
		command.OnComplete += HandleOnComplete;
		command.Run ();
	}

	void SelectOpponent()
	{
		OpponentSelectionCommand command = OpponentSelectionCommand.Create (this, gameData, navHandle);
		activeCommand = command;
		command.OnComplete += HandleOnComplete;
		command.Run ();
	}

	void SetDeepLinkData()
	{
		if (deepLink == null || deepLink.opponent == null)
			return;

		gameData.opponent = deepLink.opponent;

		// The group position is overwritten only when the deep-link opponent carries one.
		if (deepLink.opponent.leagueGroupPosition.HasValue) 
		{
			gameData.position = deepLink.opponent.leagueGroupPosition.Value;
		}
	}

	void HandleOnComplete(BaseCommand command)
	{

		// Only the selection command's completion is handled; the single-opponent screen ends
		// through the nav bar's back and next buttons.
		if (command is OpponentSelectionCommand) 
		{
			var opSelectionCommand = command as OpponentSelectionCommand;

			if (opSelectionCommand.Result == OpponentSelectionCommand.CommandResult.Back) 
			{
				OnBackButton ();
			} 
			else 
			{
				gameData = (command as OpponentSelectionCommand).gameData;
				OnNextButton();
			}
		}
	}

	void OnBackButton()
	{
		DestroyActiveCommand ();
		Exit();
	}

	void OnNextButton()
	{	
		DestroyActiveCommand ();
		result = Result.Next;
		Exit ();
	}

	void DestroyActiveCommand()
	{
		if (activeCommand != null)
		{
			// Unsubscribing before destroying keeps the child's completion from reaching this
			// command during teardown.
			activeCommand.OnComplete -= HandleOnComplete;
			activeCommand.Destroy ();
		}
	}

	void CreateHandle()
	{

		navHandle = new MenuNavCommand.NavHandle();
		navHandle.creator = gameObject.name;
		navHandle.onBack = OnBackButton;
		navHandle.onNext = OnNextButton;
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
		navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
		navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		MenuNavCommand.Instance.CreateHandle (navHandle);
	}

	protected override void OnExit()
	{
		// Tears down the active child before the nav handle is removed.
		OnDestroy();
		MenuNavCommand.Instance.DestroyHandle (navHandle);
	}

	protected override void OnDestroy()
	{
		DestroyActiveCommand ();
	}

}
