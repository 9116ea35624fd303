/*
 * Runs the offensive pause for the current batter. It pauses that lineup entry, opens a batting
 * pause panel next to it along with an overlay, and loops on clicks. The user can swap in a
 * selected pinch hitter at no charge (confirm), swap and pay (sub-and-play), or take over the
 * at-bat through TakeAtBatCommand. Each substitution runs ValidateSubstitution first, then commits
 * plays with GameServerCommand, sends one server request and applies the returned
 * SubstitutePlayerResult. A nav handle registered in OnRun is removed in OnExit, and the
 * break-huddle event or the back handler can also end the command.
 */
using UnityEngine;
using System;
using System.Collections;
using Baseball.DAO;

public class BenchCoachOffenseCommand : TypedBaseCommand<BenchCoachOffenseCommand>
{
	/// <summary>
	/// Set to OmitOutcome on success, Failed on failure, and None when the break-huddle event
	/// closes the pause.
	/// </summary>
	public BenchCoachCommand.Result result { get; private set; }
	
	private InGameTimeControlsCommand timeControls;
	/// <summary>
	/// Card chosen from the bench list; both substitution requests send its player as the incoming
	/// player.
	/// </summary>
	private PlayerCardHolder selectedPinchHitter;
	private InGameSimulationPanel simPanel;
		
	private PauseBattingPanel pausePanel;
	private PauseBattingOverlayPanel overlayPanel;

	/// <summary>
	/// Registered with MenuNavCommand in OnRun and destroyed in OnExit; its back and next buttons
	/// are hidden.
	/// </summary>
	private MenuNavCommand.NavHandle navHandle;

	/// <summary>
	/// Overload of the inherited Create(parent). It sets the sim panel and time controls that
	/// OnRun, CloseDown and the input overrides rely on.
	/// </summary>
	public static BenchCoachOffenseCommand Create(BaseCommand parent, InGameSimulationPanel simPanel, InGameTimeControlsCommand timeControls)
	{
		BenchCoachOffenseCommand command = BenchCoachOffenseCommand.Create(parent);
		command.simPanel = simPanel;
		command.timeControls = timeControls;
		return command;
	}
	
	protected override void OnRun()
	{
		CreateHandle();
		timeControls.OnBreakHuddle += OnTimeControls;
		StartCoroutine(Offense());
	}
	
	private IEnumerator Offense()
	{
		EventLogic.LogGameEvent(EventLogic.EventName.OffensivePause);
		
		// The entry returned for the current batter anchors the panel at its sub locator and
		// decides which way the panel slides.
		InGameLineupPlayerEntry currentBatter = simPanel.PauseCurrentPlayer(PlayLogic.CurrentPlay.batter);
		pausePanel = PauseBattingPanel.Create(currentBatter.subLocator.transform,	PanelTweenDirection(currentBatter.gameObject));
		pausePanel.Init();

		overlayPanel = PauseBattingOverlayPanel.Create();
		overlayPanel.Open();

        ClickListener click = pausePanel.CreateClicklistener();
		// The take-over branch ends the loop through this flag, while the substitution branches
		// use break. All of them leave after CloseDown.
		bool panelActive = true;
        
        while (panelActive)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            
            if (clickTarget == pausePanel.benchButton.gameObject)
            {
				EventLogic.LogGameEvent(EventLogic.EventName.ViewPinchHit);
                pausePanel.ShowBench();
            }
			if (clickTarget == pausePanel.closeButton.gameObject)
			{
                pausePanel.HideBench();
			}
            
            // Confirm, take-over and sub-and-play form one chain. Every other click, including the
            // bench and close buttons, falls through to the selection code.
            if (clickTarget == pausePanel.confirmButton.gameObject)
			{
				bool isValid = true;
				// Confirm passes checkFunds false because this path charges nothing. isValid stays
				// true unless a check calls back with false.
				yield return StartCoroutine(ValidateSubstitution(currentBatter, (bool val) => { isValid = val; }, false));
				
				if (isValid)
				{
					LockInput();
					yield return StartCoroutine(SubstituteAtNoCharge());
					yield return StartCoroutine(CloseDown());
					UnlockInput();
					break;
				}
            }
            else if (clickTarget == pausePanel.takeOverButton.gameObject)
            {
            	// AllowChoice weighs the batter intervention token balance against the take-over
            	// cost. If it refuses, the funds flow runs and the loop continues without locking
            	// input.
            	if (!GameLogic.AllowChoice(ApplicationSession.Instance.activeUser.balance.batterInterventionBalance, ApplicationSession.Instance.settings.batterInterventionCost))
            	{
					yield return StartCoroutine(InsufficientFunds());
            		continue;
            	}
				
				LockInput();
				
				TakeAtBatCommand takeAtBatCommand = TakeAtBatCommand.Create(this);
				
				yield return StartCoroutine(takeAtBatCommand.RunAndWait());
				takeAtBatCommand.Destroy();
				// A failure still closes the panel but marks result as Failed. On success, result
				// becomes OmitOutcome and the panel's take-over counter decrement is awaited
				// first.
				if (takeAtBatCommand.result == TakeAtBatCommand.Result.Failure)
				{
					result = BenchCoachCommand.Result.Failed;
				}
				else
				{
					result = BenchCoachCommand.Result.OmitOutcome;
					yield return StartCoroutine(pausePanel.DecrementTakeOver());
				}
				yield return StartCoroutine(CloseDown());
				UnlockInput();
                panelActive = false;
            }
            else if (clickTarget == pausePanel.subAndPlayButton.gameObject)
            {
				bool isValid = true;
				// Sub-and-play validates with the funds check on, against playerSubstitutionCost.
				yield return StartCoroutine(ValidateSubstitution(currentBatter, (bool val) => { isValid = val; }));
				
				if (isValid)
				{
					LockInput();
					
					yield return StartCoroutine(SubstituteAndCharge());
					yield return StartCoroutine(CloseDown());
					UnlockInput();
					break;
				}

            }
            else
			{
				// Select / Deselect Sub option
				PlayerCardHolder holder = clickTarget.GetComponent<PlayerCardHolder>();
				// Only click targets that carry a PlayerCardHolder change the selection; a
				// different card deselects the old one first.
				if (holder != null)
				{
					if (selectedPinchHitter != null && selectedPinchHitter != holder)
					{
						selectedPinchHitter.Deselect(false, PlayerCardHolder.Scale.Default, 1.0f);
					}
					selectedPinchHitter = holder;
					selectedPinchHitter.Select(PlayerCardHolder.SelectionType.Highlight, PlayerCardHolder.Scale.Large, 1.0f);
					// Both substitution buttons become usable once a pinch hitter is selected.
					pausePanel.subAndPlayButton.button.isEnabled = true;
					pausePanel.confirmButton.isEnabled = true;
				}
			}
        }
	}

	private PauseBattingPanel.TweenDirection PanelTweenDirection(GameObject entryObject)
	{
		var physicalGrid = GameLogic.IsUserTeamHomeTeam ? simPanel.homeLineupGrid : simPanel.awayLineupGrid;
		// The user's grid is chosen by home or away. Indices 0 to 4 slide Down and 5 or more slide
		// Up; for example, index 3 gives Down and index 7 gives Up.
		int entryIndex = physicalGrid.GetIndex(entryObject.transform);
		// top of the lineup ( or left side of lineup ) gets the panel from the right
		return entryIndex < 5 ? PauseBattingPanel.TweenDirection.Down : PauseBattingPanel.TweenDirection.Up;
	}
	
	/// <summary>
	/// Reports only failures, through IsValid(false), so callers must preset their flag to true.
	/// Checks run in order: funds (when checkFunds is set), a batting pitcher with no relievers
	/// left (blocked), then a batting pitcher at fatigue 0 (ask, where No cancels).
	/// </summary>
	private IEnumerator ValidateSubstitution(InGameLineupPlayerEntry currentBatter, Action<bool> IsValid, bool checkFunds = true)
	{
		if (checkFunds && !GameLogic.AllowChoice(ApplicationSession.Instance.activeUser.balance.batterInterventionBalance, ApplicationSession.Instance.settings.playerSubstitutionCost))
		{
			yield return StartCoroutine(InsufficientFunds());
			IsValid(false);
			yield break;
		}
		
		// With ReliefPitcherCount at 0 or below, a batting pitcher cannot be replaced, so a notice
		// is shown and the substitution is refused.
		if (currentBatter.Player.role == PlayerRole.Pitcher && GameLogic.ReliefPitcherCount <= 0)
		{
			ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, StringTable.GetExpandedString("game.noMoreRelievers"), StringTable.GetExpandedString("game.unable"), string.Empty, false);
			yield return StartCoroutine(confirmCommand.RunAndWait());
			confirmCommand.Destroy();
			IsValid(false);
			yield break;
		}
		
		if (currentBatter.Player.role == PlayerRole.Pitcher && GameLogic.UserPitcherFatigueValue == 0)
		{
			ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice, null, StringTable.GetExpandedString("pitcher.reallyWantToSub"), StringTable.GetExpandedString("pitcher.confirmSubstitution"), string.Empty, false);
			yield return StartCoroutine(confirmCommand.RunAndWait());
			confirmCommand.Destroy();
			if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.No)
			{
				IsValid(false);
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Commits plays, then sends a PinchHitRequest that swaps the inning's current batter for the
	/// selected card's player. A failed commit sets Failed and exits.
	/// </summary>
	private IEnumerator SubstituteAtNoCharge()
	{
		GameServerCommand serverCommand = GameServerCommand.Create(this);
		yield return StartCoroutine(serverCommand.RunAndWait());
		serverCommand.Destroy();
		
		if (serverCommand.Result == GameServerCommand.CommandResult.Failed)
		{
			result = BenchCoachCommand.Result.Failed;
			Exit();
	        yield break;
		}
		
		var pinchHitRequest = new PinchHitRequest();
		
		pinchHitRequest.args.outgoingPlayerId = GameLogic.CurrentInning.batter.playerId;
		pinchHitRequest.args.incomingPlayerId = selectedPinchHitter.Player.id;
		pinchHitRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;
		
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, pinchHitRequest, "Substituting");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		
        // A failed request leaves result and the lineup unchanged; the caller still closes the
        // panel.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
			yield break;
        }
		
		HandleSubResult(pinchHitRequest.response.result);
		
		result = BenchCoachCommand.Result.OmitOutcome;
	}
	
	private IEnumerator SubstituteAndCharge()
	{
		GameServerCommand serverCommand = GameServerCommand.Create(this);
		yield return StartCoroutine(serverCommand.RunAndWait());
		serverCommand.Destroy();
		
		if (serverCommand.Result == GameServerCommand.CommandResult.Failed)
		{
			result = BenchCoachCommand.Result.Failed;
			Exit();
	        yield break;
		}

		// A positive token balance makes the request pay with a batter intervention token; a
		// balance of 0 makes it pay in Premium currency.
		var useToken = ApplicationSession.Instance.activeUser.balance.batterInterventionBalance > 0;

		var currencyType = useToken ? CurrencyType.BatterInterventionToken : CurrencyType.Premium;

		var request = new PinchHitAndControlRequest();
		
		request.args.outgoingPlayerId = GameLogic.CurrentInning.batter.playerId;
		request.args.incomingPlayerId = selectedPinchHitter.Player.id;
		request.args.gameId = ApplicationSession.Instance.activeGameSession.id;
		request.args.currencyType = currencyType;
		
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, request, "Making a substitution");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			yield break;
		}

		HandleSubResult(request.response.result);
		
		result = BenchCoachCommand.Result.OmitOutcome;
		// The panel's sub counter decrement runs after the state update, and the caller's
		// CloseDown follows.
		yield return StartCoroutine(pausePanel.DecrementSub());
	}
	
	private IEnumerator InsufficientFunds()
	{
		InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Premium, pausePanel);
		yield return StartCoroutine(fundsCommand.RunAndWait());
		fundsCommand.Destroy();
	}
	
	private IEnumerator CloseDown()
	{
		// The overlay close is started without waiting. Only the pause panel close is awaited,
		// then the batter entry is unpaused before Exit.
		StartCoroutine(overlayPanel.Close());
		yield return StartCoroutine(pausePanel.Close());
		simPanel.UnpauseCurrentPlayer();
		Exit();
	}
	
	/// <summary>
	/// The reminder check uses the outgoing and incoming player ids before the lineup is updated
	/// with the same result.
	/// </summary>
	private void HandleSubResult(Baseball.DAO.Results.SubstitutePlayerResult subResult)
	{
		GameLogic.HandleBatterInPitcherSlotReminder(subResult.outgoingPlayerId,
		                                            subResult.incomingPlayerId);
		UserLogic.BalanceUpdate(subResult.balance);
		GameLogic.UpdateLineup(subResult);
		simPanel.SubPlayer();
	}

	
	#region HandleBackButton

	/// <summary>
	/// Sets result to None explicitly, then closes the same way a finished action does.
	/// </summary>
	private void OnTimeControls()
	{
		timeControls.OnBreakHuddle -= OnTimeControls;

		result = BenchCoachCommand.Result.None;
		
		StartCoroutine(CloseDown());
	}
	
	/// <summary>
	/// Exits straight away without CloseDown; OnExit then destroys both panels and the nav handle.
	/// </summary>
	private void OnBackButton()
	{
		Exit();
	}
	
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
		navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
		navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	#endregion

	#region InputBlocker

	protected override void OnLockInput()
	{
		pausePanel.LockButtons();
		timeControls.LockInput();
	}

	protected override void OnUnlockInput()
	{
		pausePanel.UnlockButtons();
		timeControls.UnlockInput();
	}
	
	#endregion

	#region Destroyable

	/// <summary>
	/// Unlocks the time controls, runs the same cleanup as OnDestroy so that panels are destroyed
	/// and the event is unsubscribed on exit, then removes the nav handle.
	/// </summary>
	protected override void OnExit()
	{
		timeControls.UnlockInput();
		OnDestroy ();
		MenuNavCommand.Instance.DestroyHandle(navHandle);
	}
	
	/// <summary>
	/// Either panel may still be null if the command ends before Offense has created it.
	/// </summary>
	protected override void OnDestroy()
	{
		timeControls.OnBreakHuddle -= OnTimeControls;

		if (pausePanel != null)
		{
			pausePanel.Destroy();
		}
		if (overlayPanel != null)
		{
			overlayPanel.Destroy();
		}
	}
	
	#endregion

}
