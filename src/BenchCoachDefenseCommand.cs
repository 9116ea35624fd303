/*
 * Runs the defensive pause: it opens a pitching pause panel, loops on its clicks, and lets the
 * user either energize the current pitcher or replace him with a selected reliever, their own or a
 * friend's. Create must be used so that simPanel and timeControls are set before Run. OnRun
 * subscribes to the time controls' break-huddle event, so that event can also close the panel.
 * Each action first commits pending plays through a game server command, then sends one server
 * request and applies its result to game state and the sim panel; the click loop then closes the
 * panel and exits. selectedReliever is shared between the click loop and RelievePitcher.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO;
using Baseball.DAO.Results;

public class BenchCoachDefenseCommand : TypedBaseCommand<BenchCoachDefenseCommand>
{
	/// <summary>
	/// Keeps its default until an action succeeds (OmitOutcome) or committing plays fails (Failed).
	/// </summary>
	public BenchCoachCommand.Result result { get; private set; }
	
	private InGameTimeControlsCommand timeControls;
	private InGameSimulationPanel simPanel;
	
	private PausePitchingPanel pausePanel;
	/// <summary>
	/// Card currently highlighted in the reliever list. It is kept across list toggles so it can be
	/// deselected, and RelievePitcher reads its player.
	/// </summary>
	private PlayerCardHolder selectedReliever;
	
	/// <summary>
	/// Overload of the inherited Create(parent). It fills the two collaborators that OnRun, the
	/// input lock overrides and OnDestroy dereference.
	/// </summary>
	public static BenchCoachDefenseCommand Create(BaseCommand parent, InGameSimulationPanel simPanel, InGameTimeControlsCommand timeControls)
	{
		BenchCoachDefenseCommand command = BenchCoachDefenseCommand.Create(parent);
		command.simPanel = simPanel;
		command.timeControls = timeControls;
		return command;
	}
	
	protected override void OnRun()
	{
		// The handler is removed again in OnTimeControls and OnDestroy, so a closed command stops
		// receiving the event.
		timeControls.OnBreakHuddle += OnTimeControls;
		StartCoroutine(Defense());
	}
	
	private IEnumerator Defense()
	{
		EventLogic.LogGameEvent(EventLogic.EventName.DefensivePause);
		
		pausePanel = PausePitchingPanel.Create();
		pausePanel.Init();
		
		yield return 1;
		ClickListener click = pausePanel.CreateClicklistener();
		while (true)
		{
			// Each pass suspends until the listener reports a click, then Pop takes the clicked
			// object. Several of the checks below are tested against the same target in turn.
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();
			
			if (clickTarget == pausePanel.reliefButton.gameObject)
			{
				pausePanel.ShowRelievers();
			}
			if (clickTarget == pausePanel.closeButton.gameObject)
			{
				if (selectedReliever != null)
				{
					selectedReliever.Deselect(false, PlayerCardHolder.Scale.Default, 1.0f);
				}
				
				pausePanel.HideRelievers();
			}
			// Toggle clicks act only when the toggle ends up on, so switching a toggle off does
			// nothing. The old selection is visually deselected before the list is re-initialized.
			if (clickTarget == pausePanel.friendRelieversToggle.gameObject && pausePanel.friendRelieversToggle.value)
			{
				EventLogic.LogGameEvent(EventLogic.EventName.ViewFriendRelievers);
				if (selectedReliever != null)
				{
					selectedReliever.Deselect(false, PlayerCardHolder.Scale.Default, 1.0f);
				}
				pausePanel.InitFriendRelievers();
			}
			if (clickTarget == pausePanel.myRelieversToggle.gameObject && pausePanel.myRelieversToggle.value)
			{
				EventLogic.LogGameEvent(EventLogic.EventName.ViewYourRelievers);
				if (selectedReliever != null)
				{
					selectedReliever.Deselect(false, PlayerCardHolder.Scale.Default, 1.0f);
				}
				pausePanel.HideFriendRelieverTooltips();
				pausePanel.InitPlayerRelievers();
			}
			if (clickTarget == pausePanel.energizeButton.gameObject)
			{
				// The funds check comes first. If AllowChoice refuses the energize token balance
				// against the cost, the insufficient-funds flow runs and the loop goes back to
				// waiting for clicks.
				if (!GameLogic.AllowChoice(ApplicationSession.Instance.activeUser.balance.energizePitcherBalance, ApplicationSession.Instance.settings.energizePitcherCost))
				{
					InsufficientFundsCommand fCommand = InsufficientFundsCommand.Create(this, CurrencyType.Premium, pausePanel);
					yield return StartCoroutine(fCommand.RunAndWait());
					fCommand.Destroy();
					continue;
				}
				// Even with funds, energizing is refused when GameLogic says it is not possible. A
				// confirm popup shows the reason and the loop continues.
				if (!GameLogic.CanEnergizePitcher)
				{
					ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, StringTable.GetExpandedString("pitcher.maxRegenReached"), StringTable.GetExpandedString("pitcher.energy"), StringTable.GetExpandedString("pitcher.pitcherEnergy"), false);
					yield return StartCoroutine(confirmCommand.RunAndWait());
					confirmCommand.Destroy();
					continue;
				}

				// Input stays locked through the request and the panel close, so no second click
				// can start another action. The break ends the loop after CloseDown has already
				// exited the command.
				LockInput();
				yield return StartCoroutine(Energize());
				yield return StartCoroutine(CloseDown());
				UnlockInput();
				break;
			}
			if (clickTarget ==  pausePanel.confirmButton.gameObject)
			{
				// A pitcher in the Pitcher role with a fatigue value of 0 triggers an extra yes/no
				// prompt. Answering No returns to the loop without substituting.
				if (GameLogic.UserTeam.CurrentPitcher.role == PlayerRole.Pitcher && GameLogic.UserPitcherFatigueValue == 0)
				{
					EventLogic.LogGameEvent(EventLogic.EventName.ConfirmPitcherGoingStrong);
					ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice, null, StringTable.GetExpandedString("pitcher.reallyWantToSub"), StringTable.GetExpandedString("pitcher.confirmSubstitution"), string.Empty, false);
					yield return StartCoroutine(confirmCommand.RunAndWait());
					confirmCommand.Destroy();
					if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.No)
					{
						continue;
					}
				}

				LockInput();
				yield return StartCoroutine(RelievePitcher());
				yield return StartCoroutine(CloseDown());
				UnlockInput();
				break;
			}
			else
			{
				// Select / Deselect Reliever option
				PlayerCardHolder holder = clickTarget.GetComponent<PlayerCardHolder>();
				// Any click not consumed above ends up here, including the toggles and the relief
				// and close buttons. Only targets carrying a PlayerCardHolder change the
				// selection.
				if (holder != null)
				{
					// The previous card is deselected only when a different card is chosen.
					// Clicking the same card just re-applies the highlight.
					if (selectedReliever != null && selectedReliever != holder)
					{
						selectedReliever.Deselect(false, PlayerCardHolder.Scale.Default, 1.0f);
					}
					selectedReliever = holder; 
					selectedReliever.Select(PlayerCardHolder.SelectionType.Highlight, PlayerCardHolder.Scale.Large, 1.0f);
					pausePanel.FriendTooltip(selectedReliever);
					// Confirm is enabled once a card is selected; the confirm branch then reaches
					// RelievePitcher, which reads selectedReliever.Player.
					pausePanel.confirmButton.isEnabled = true;
				}
			}

		}

	}

	private IEnumerator RelievePitcher()
	{
		yield return StartCoroutine(CommitPlays());

		var relieveRequest = new RelievePitcherRequest();
		var relieveFriendPitcherRequest = new RelieveFriendPitcherRequest();
		string gameId = ApplicationSession.Instance.activeGameSession.id;

		// A reliever counts as a friend's when GameLogic finds a friend team for the player. That
		// decides which of the two prepared requests is filled and sent.
		bool isFriendReliever = GameLogic.FriendRelieverTeam(selectedReliever.Player) != null;
		ExecuteRequestCommand erc;

		if (isFriendReliever)
		{
			relieveFriendPitcherRequest.args.gameId = gameId;
			relieveFriendPitcherRequest.args.relieverId = selectedReliever.Player.id;
			erc = ExecuteRequestCommand.Create(this, relieveFriendPitcherRequest, "Energizing Pitcher");
		}
		else
		{
			
            relieveRequest.args.gameId = gameId;
            relieveRequest.args.relieverId = selectedReliever.Player.id;
            erc = ExecuteRequestCommand.Create(this, relieveRequest, "Energizing Pitcher");
		}
		
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
		
        // If the request fails, the coroutine ends with result and the lineup unchanged, and the
        // caller still closes the panel.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
			yield break;
        }

		result = BenchCoachCommand.Result.OmitOutcome;
		// The response is read from whichever request was sent; both carry a
		// SubstitutePlayerResult.
		HandleSubResult(isFriendReliever ? relieveFriendPitcherRequest.response.result : relieveRequest.response.result);
	}

	private IEnumerator Energize()
	{
		yield return StartCoroutine(CommitPlays());
		
		var energizeCurrencyRequest = new PurchaseEnergizePitcherUsingCurrencyRequest();
		var energizeTokenRequest = new PurchaseEnergizePitcherUsingTokenRequest();

		// Any remaining energize token is spent first. For example, a balance of 2 sends the token
		// request, while a balance of 0 sends the currency request.
		bool useToken = ApplicationSession.Instance.activeUser.balance.energizePitcherBalance > 0;
		ExecuteRequestCommand erc;

		if (useToken)
		{
			energizeTokenRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;
			erc = ExecuteRequestCommand.Create(this, energizeTokenRequest, "Energizing Pitcher");
		}
		else
		{
			energizeCurrencyRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;
			erc = ExecuteRequestCommand.Create(this, energizeCurrencyRequest, "Setting Lineup");
		}
		
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			yield break;
		}

		Baseball.DAO.Results.EnergizePitcherResult energizeResult =
			useToken
				? energizeTokenRequest.response.result
				: energizeCurrencyRequest.response.result;

		HandleEnergizeResult(energizeResult);

		result = BenchCoachCommand.Result.OmitOutcome;
		// The panel's energize counter decrement is awaited after the state update and before the
		// caller's CloseDown.
		yield return StartCoroutine(pausePanel.DecrementEnergize());
	}
	
	/// <summary>
	/// Commits pending plays before a roster or fatigue change. On failure it sets Failed and exits
	/// the command.
	/// </summary>
	private IEnumerator CommitPlays()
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
	}
	
	/// <summary>
	/// Awaits the panel's close before Exit, so the command ends only after the panel is gone. Both
	/// actions and the break-huddle handler use it.
	/// </summary>
	private IEnumerator CloseDown()
	{
		yield return StartCoroutine(pausePanel.Close());
		Exit();
	}
	
	/// <summary>
	/// Applies the server's balance and the pitcher's fatigue to local state, then refreshes the
	/// pitcher display.
	/// </summary>
	private void HandleEnergizeResult(Baseball.DAO.Results.EnergizePitcherResult energizeResult)
	{
		UserLogic.BalanceUpdate(energizeResult.balance);
		GameLogic.FieldingTeam.pitcher.fatigue = energizeResult.pitcherFatigue;
		simPanel.UpdatePitcher();
	}

	/// <summary>
	/// The lineup is updated before the balance, and the sim panel's SubPlayer refresh runs last.
	/// </summary>
	private void HandleSubResult(Baseball.DAO.Results.SubstitutePlayerResult subResult)
	{
		GameLogic.UpdateLineup(subResult);
		UserLogic.BalanceUpdate(subResult.balance);
		simPanel.SubPlayer();
	}
	
	#region HandleBackButton
	
	/// <summary>
	/// A break-huddle during the pause closes the panel and exits; result keeps whatever value it
	/// already had.
	/// </summary>
	private void OnTimeControls()
	{
		timeControls.OnBreakHuddle -= OnTimeControls;
		StartCoroutine(CloseDown());
	}
	
	#endregion
	
	#region InputBlocker

	/// <summary>
	/// Locks both the pause panel buttons and the time controls while a request is in flight.
	/// </summary>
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
	/// pausePanel may still be null if the command is destroyed before Defense has created it.
	/// </summary>
	protected override void OnDestroy()
	{
		timeControls.OnBreakHuddle -= OnTimeControls;
		timeControls.UnlockInput();

		if (pausePanel != null)
		{
			pausePanel.Destroy();
		}
	}
	
	#endregion

}
