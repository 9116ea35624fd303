/*
 * Runs the starting-lineup screen as a command. OnRun builds the panel and the nav bar handle.
 * StartBranch then refreshes player streaks, runs the first-time walkthrough when its story key is
 * missing, and starts the Lineup click loop. Lineup and Roster each start the other instead of
 * nesting, so only one loop listens for clicks at a time. Before going to the roster or the game,
 * CheckForLineupChange saves lineupLogic to the server only when the panel reports a change, then
 * copies the saved lists into the session user's roster.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class StartingLineupCommand : TypedBaseCommand<StartingLineupCommand>
{
	public enum Result
	{
		Back,
		Failure,
		Ok
	}

	public Result result;

	private LineupLogic lineupLogic;
	private GameData gameData;
	private StartingLineupPanel lineupPanel;
	private MenuNavCommand.NavHandle navHandle;
	private ClickListener clickListener;
	
	/// <summary>
	/// True while the batting lineup walkthrough has not been recorded in story progress. It blocks
	/// the simple view, skips the quick game prompt and hides the premium currency display.
	/// </summary>
	private bool isFte;

	public static StartingLineupCommand Create(BaseCommand parent, GameData gameData)
	{
		StartingLineupCommand command = Create(parent);
		command.gameData = gameData;
		return command;
	}

	protected override void OnRun()
	{
		lineupLogic = new LineupLogic();
		
		// The key is only written by FTE, after the walkthrough click is consumed.
		isFte = !StoryProgressHelper.HasKey(StoryProgressKeys.BattingLineupFTE);

		// CreateHandle reads isFte, so it must run after the line above.
		CreateHandle();

		lineupPanel = StartingLineupPanel.Create();
		lineupPanel.Init(gameData, isFte);
		lineupPanel.OnDragStart += OnDragStart;
		lineupPanel.OnDragEnd += OnDragEnd;
		
		// Teams below level 3 get the simple view, but not during the walkthrough.
		if (UserLogic.TeamLevel < 3 && !isFte) {
			lineupPanel.ShowSimpleView();
		}
		
		StartCoroutine(StartBranch());
	}

	IEnumerator StartBranch() {
		RefreshPlayerStreaksCommand refreshStreaksCommand = RefreshPlayerStreaksCommand.Create(this);
		// Waits for the streak refresh to finish before any walkthrough or click handling starts.
		yield return StartCoroutine(refreshStreaksCommand.RunAndWait());
		refreshStreaksCommand.Destroy();
		
		if (isFte) {
			yield return StartCoroutine(FTE());
		}
		
		// Lineup is started but not awaited, so StartBranch ends here while the loop keeps
		// running.
		StartCoroutine(Lineup());
	}	

	IEnumerator Lineup()
	{
		lineupPanel.Hide(false);
		
		lineupPanel.ShowPlayButton();
		
		// Each entry into Lineup makes a fresh listener; the walkthrough branch below replaces it
		// again.
		clickListener = lineupPanel.CreateClickListener();

		while (true) {
			// Suspends until a click arrives; Pop then hands back the clicked object.
			yield return StartCoroutine(clickListener);

			GameObject clickTarget = clickListener.Pop();

			// Boost buttons are checked before the name switch. They stay deactivated while the
			// purchase runs, and continue skips the switch.
			if ( lineupPanel.boostEntry != null ){
				if (clickTarget == lineupPanel.boostEntry.currencyButton.gameObject || clickTarget == lineupPanel.boostEntry.tokenButton.gameObject ){
					lineupPanel.boostEntry.DectivateButtons();
					yield return StartCoroutine(BattingBoost());
					lineupPanel.boostEntry.ActivateButtons();
					continue;
				}
			}
			
			switch (clickTarget.name)
			{
				case "ButtonViewRoster":
					// Roster restarts Lineup when the roster screen closes, so this loop ends
					// instead of running alongside it.
					StartCoroutine(Roster());
					yield break;

				case "ProfileInfo":
					StartingLineupPlayerEntry entry = clickTarget.GetComponentInParent<StartingLineupPlayerEntry>();

					// Clicks on an entry with no player are ignored.
					if (entry == null || entry.Player == null)
					{
						break;
					}

					lineupPanel.Hide(hide: true);
					
					PlayerInfoCommand infoCommand = PlayerInfoCommand.Create(this, entry.Player, ApplicationSession.Instance.activeUser.team.logoSku);
					yield return StartCoroutine(infoCommand.RunAndWait());
					infoCommand.Destroy();
					lineupPanel.Hide(false);

					lineupPanel.RefreshPlayerEntry(entry);
					break;

				case "ButtonToggleInfo":
					lineupPanel.ToggleBatterInfo();
					break;

				case "ButtonPlay":
					// Outside the walkthrough the player picks a quick or a full game. During it,
					// a full game starts at once, because StartGame defaults to false.
					if (!isFte) {
						StartCoroutine(PromptForQuickGame());
					}
					else {
						StartGame();
					}
					break;

				case "ActiveBatterBGButton":
				// Any unmatched name is treated as a batter click and toggles that batter.
				default:
					lineupPanel.ToggleBatter(clickTarget);
					
					// During the walkthrough, turning off the last active batter replays FTE. FTE
					// clears the list and reselects the entry at index 2. A new listener is needed
					// because FTE waited on its own.
					if (isFte && gameData.activeBatters.Count == 0) {
						yield return StartCoroutine(FTE());
						clickListener = lineupPanel.CreateClickListener();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Hides the back button while the walkthrough runs. It empties activeBatters, waits for one
	/// click on the walkthrough listener, selects the entry at index 2, records the story key, and
	/// then shows the back button again.
	/// </summary>
	IEnumerator FTE()
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
		
		if (gameData.activeBatters != null) {
			gameData.activeBatters.Clear();
		}
		
		lineupPanel.ShowFTE();
		
		ClickListener click = lineupPanel.CreateFTEClickListener();
		yield return StartCoroutine(click);
		
		lineupPanel.isFTE = true;
		lineupPanel.ToggleBatter(lineupPanel.allPlayerEntries[2]);
		lineupPanel.HideFTE();
		StoryProgressHelper.SetInt(StoryProgressKeys.BattingLineupFTE, 1);
		
		EventLogic.LogSelectBatterFTE();
		
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	/// <summary>
	/// Unsubscribes before destroying the command, so the handler does not stay attached to it.
	/// </summary>
	void HandleOnComplete(BaseCommand command)
	{
		MenuNavCommand.Instance.Resume();
		command.OnComplete -= HandleOnComplete;
		command.Destroy();
	}

	IEnumerator Roster()
	{
		// Pending edits are saved first, because the roster screen works on the same lineupLogic
		// instance.
		yield return StartCoroutine(CheckForLineupChange());

		EventLogic.LogBattingRoster();

		lineupPanel.Hide(hide: true);
		RosterDefensiveCommand defenseCommand = RosterDefensiveCommand.Create(this, lineupLogic);
		yield return StartCoroutine(defenseCommand.RunAndWait());
		defenseCommand.Destroy();

		// Re-initialised without the walkthrough flag so the panel reflects changes made on the
		// roster screen.
		lineupPanel.Init(gameData, false);
		StartCoroutine(Lineup());
	}
	
	/// <summary>
	/// The game starts only if the choice says to play; QuickGame sets the quick flag. Failure is
	/// recorded and logged, and the Lineup loop keeps waiting for clicks.
	/// </summary>
	IEnumerator PromptForQuickGame()
	{
		QuickGameChoiceCommand quickGameChoiceCommand = QuickGameChoiceCommand.Create(this, lineupPanel);
		
		yield return StartCoroutine(quickGameChoiceCommand.RunAndWait());
		
		quickGameChoiceCommand.Destroy();
	
		if (quickGameChoiceCommand.ShouldPlayGame) {
			StartGame(quickGameChoiceCommand.result == QuickGameChoiceCommand.Result.QuickGame);
		}
		
		if (quickGameChoiceCommand.result == QuickGameChoiceCommand.Result.Failure) {
			result = Result.Failure;
			Debug.LogError("Quick Game prompt failed");
		}
	}
	
	void StartGame(bool isQuickGame = false)
	{
		gameData.IsQuickGame = isQuickGame;
		
		lineupPanel.PlayBallSound();
		
		StartCoroutine(CheckLineupAndExit());
	}

	IEnumerator CheckLineupAndExit()
	{
		// The lineup is saved before the panel closes; a failed save turns Ok into Failure.
		result = Result.Ok;

		// NotifyComplete below runs whether or not the save succeeded; the caller reads result.
		yield return StartCoroutine(CheckForLineupChange());

		yield return StartCoroutine(lineupPanel.CloseDown());

		NotifyComplete();
	}

	/// <summary>
	/// The panel checks the lineup against lineupLogic, and the server is called only when
	/// hasChanged is set.
	/// </summary>
	IEnumerator CheckForLineupChange(){
		lineupPanel.CheckLineup(lineupLogic);
		if ( lineupPanel.hasChanged ){
			yield return StartCoroutine(SaveLineup());
		}
	}

	/// <summary>
	/// Sends the batting, fielding and bench lists. On failure, result becomes Failure and the
	/// session roster is left unchanged. On success, the same lists are copied into the session
	/// user's roster.
	/// </summary>
	IEnumerator SaveLineup()
	{
		SetTeamLineupRequest lineupRequest = new SetTeamLineupRequest();
		lineupRequest.args.battingLineup = lineupLogic.battingLineup;
		lineupRequest.args.fieldingLineup = lineupLogic.fieldingLineup;
		lineupRequest.args.bench = lineupLogic.bench;

		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, lineupRequest, "Saving Lineup");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			result = Result.Failure;
			yield break;
		}
		
		ApplicationSession.Instance.activeUser.roster.battingLineup = lineupLogic.battingLineup;
		ApplicationSession.Instance.activeUser.roster.fieldingLineup = lineupLogic.fieldingLineup;
		ApplicationSession.Instance.activeUser.roster.bench = lineupLogic.bench;
	}
	
	/// <summary>
	/// Does nothing without a boost definition. A token is used when any remain. Otherwise the
	/// currency balance is checked against the definition's price, and a shortfall opens the
	/// premium insufficient-funds screen instead of purchasing.
	/// </summary>
	IEnumerator BattingBoost()
	{
		BoostDefResult battingDef = ApplicationLogic.TeamBattingDef;

		if (battingDef == null)
		{
			yield break;
		}

		if (UserLogic.TeamBattingBoostCount() > 0 ){
			PurchaseTeamBattingBoostUsingTokenRequest tokenRequest = new PurchaseTeamBattingBoostUsingTokenRequest();
			yield return StartCoroutine(ActivateBattingBoost(tokenRequest));
		} else {
			if (!GameLogic.HasEnoughCurrency(battingDef.price, battingDef.currency))
			{
				InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Premium);
				yield return StartCoroutine(fundsCommand.RunAndWait());
				fundsCommand.Destroy();
				yield break;
			}

			PurchaseTeamBattingBoostUsingCurrencyRequest tokenRequest = new PurchaseTeamBattingBoostUsingCurrencyRequest();
			yield return StartCoroutine(ActivateBattingBoost(tokenRequest));
		}
	}
	
	IEnumerator ActivateBattingBoost(Request request)
	{
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, request, "Purchasing Pitching Boost");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			yield break;
		}
		
		// HandleTeamBoost decides whether the boost took effect; only then is the team flagged
		// and, for tokens, the count animated down.
		bool isActive = UserLogic.HandleTeamBoost(request);
		
		if ( isActive ) {
			ApplicationSession.Instance.activeUser.team.isBattingBoosted = true;
		
			if (request is PurchaseTeamBattingBoostUsingTokenRequest) {
				yield return StartCoroutine(lineupPanel.boostEntry.DecrementCount());
			}
		}
		
		// Batting bias is recomputed from the opponent's total batting ability, and the panel
		// refreshed, after any successful request.
		gameData.battingBias = ScoutingLogic.BattingBias(gameData.opponent.TotalBattingAbility);
		lineupPanel.RefreshBoost();
	}

	void OnBackButton()
	{
		Exit();
	}

	void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.creator             = gameObject.name;
		navHandle.onBack              = OnBackButton;
		navHandle.backButtonState     = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState     = MenuNavCommand.ButtonState.Hidden;
		
		User activeUser = ApplicationSession.Instance.activeUser;
		
		// Premium currency is shown and enabled only outside the walkthrough, when the user has no
		// boost tokens and the team is not already boosted.
		if (!isFte && activeUser.balance.teamBattingBoostBalance <= 0 && !activeUser.team.isBattingBoosted) {
			navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
			navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Premium;
		} else {
			navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
			navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
		}
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	void OnDragStart()
	{
		// We only want to change the state if we are the first one dragging
		// Only disable the back button, nothing else so you can view player
		// info while you are dragging a player.
		if (UIDragDropItem.draggedItems.Count == 0) {
			navHandle.backButtonState = MenuNavCommand.ButtonState.Disabled;
			
			MenuNavCommand.Instance.UpdateHandle(navHandle);
		}
	}

	void OnDragEnd()
	{
		// Change the buttons back if we are the last drag to end
		if (UIDragDropItem.draggedItems.Count == 1) {
			navHandle.backButtonState     = MenuNavCommand.ButtonState.Enabled;

			MenuNavCommand.Instance.UpdateHandle(navHandle);
		}
	}

	protected override void OnExit()
	{
		// The nav handle is released here; the panel itself is released in OnDestroy.
		MenuNavCommand.Instance.DestroyHandle(navHandle);

		base.OnExit();
	}

	protected override void OnDestroy()
	{
		// Drag handlers are detached before the panel is destroyed.
		if (lineupPanel != null)
		{
			lineupPanel.ClearCallbacks();
			lineupPanel.OnDragStart -= OnDragStart;
			lineupPanel.OnDragEnd -= OnDragEnd;
			lineupPanel.Destroy();
		}
	}
}
