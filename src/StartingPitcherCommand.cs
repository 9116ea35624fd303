/*
 * Runs the starting-pitcher screen. OnRun registers the nav bar handle, and SelectPitcher builds
 * the panel and loops over clicks. Clicks go to the boost buttons, a slot's player card, a slot's
 * buy-starts button, the slot itself, or the roster button. selectedPitcherSlot holds the slot to
 * send to the server; selecting, buying or refilling a slot updates it and saves it, and Next
 * saves it again before exiting. The panel's energy event enables Next only when the slot has
 * starts or a free friendly game is available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class StartingPitcherCommand : TypedBaseCommand<StartingPitcherCommand>
{
	public enum Result
	{
		Back,
		Failure,
		Ok
	}

	/// <summary>
	/// Story progress key recorded, with value "1", the first time Next is disabled for lack of
	/// starts.
	/// </summary>
	public static readonly string kNormalPitcherSlot = "normalPitcherSlot"; 

	public Result result;

	RosterPitchersCommand pitcherCommand;
	StartingPitcherPanel pitcherPanel;
	MenuNavCommand.NavHandle navHandle;
	GameData gameData;
	/// <summary>
	/// -1 means no slot is known; SaveSelectedPitcherSlot then sends nothing.
	/// </summary>
	int selectedPitcherSlot = -1;

	public static StartingPitcherCommand Create(BaseCommand parent, GameData gameData)
	{
		StartingPitcherCommand command = Create(parent);
		command.gameData = gameData;
		return command;
	}
	protected override void OnRun()
	{
		CreateHandle();

		StartCoroutine(SelectPitcher());
	}

	IEnumerator SelectPitcher()
	{
		pitcherPanel = StartingPitcherPanel.Create();
		// The handler is attached before Init, so it is in place for any change Init reports.
		pitcherPanel.OnEnergyValueChange += HandleOnEnergyValueChange;
		pitcherPanel.Init(gameData);
		
		// Starts from the slot the panel shows as selected.
		selectedPitcherSlot = pitcherPanel.SelectedSlot.Result.slotId;
		
		ClickListener click = pitcherPanel.CreateClicklistener();

		while (true)
		{
			yield return StartCoroutine(click);

			GameObject clickTarget = click.Pop();

			if ( pitcherPanel.boostEntry != null ){
				if (clickTarget == pitcherPanel.boostEntry.currencyButton.gameObject || clickTarget == pitcherPanel.boostEntry.tokenButton.gameObject ){
					pitcherPanel.boostEntry.DectivateButtons();
					yield return StartCoroutine(PitchingBoost());
					pitcherPanel.boostEntry.ActivateButtons();
					continue;
				}
			}
			
			// Every click inside a slot ends with continue, so the name switch below is reached
			// only for clicks outside slots. The player card opens the info screen. Buy-starts
			// refills energy with the panel hidden, but only if it carries a
			// PitcherSlotIdentifier. Anything else goes to HandleSlot.
			PitcherSlotEntry slotEntry = clickTarget.GetComponentInParent<PitcherSlotEntry>();
			
			if (slotEntry != null)
			{
				PlayerCardHolder holder = clickTarget.GetComponent<PlayerCardHolder>();

				if (holder != null)
				{
					yield return StartCoroutine(RunPlayerInfo(slotEntry.Player));
					pitcherPanel.Refresh();
					continue;
				}
				else if(clickTarget.name == "ButtonBuyStarts")
				{
					pitcherPanel.Hide(true);
					PitcherSlotIdentifier identifier = clickTarget.GetComponent<PitcherSlotIdentifier>();
					if(identifier != null)
						yield return StartCoroutine(ReplenishPitcher(identifier.entry));
					pitcherPanel.Hide(false);
				}
				else
				{
					yield return StartCoroutine(HandleSlot(slotEntry));
				}
				continue;
			}
			
			// Only ButtonRoster is handled; any other click is ignored and the loop waits again.
			switch (clickTarget.name)
			{
				case "ButtonRoster":
					yield return StartCoroutine(ViewPitcherRoster());
					break;
			}
		}
	}
	
	/// <summary>
	/// Sends the story key with failure popups suppressed by a predicate that always returns false;
	/// the outcome is not checked.
	/// </summary>
	private IEnumerator SetProgress()
	{
		UpdateStoryProgressRequest storyRequest = new UpdateStoryProgressRequest();
		storyRequest.args.key = kNormalPitcherSlot;
		storyRequest.args.value = "1";
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, storyRequest, "Saving Story Progress");
		erc.shouldShowFailure = (Request arg) => false;
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
	}

	
	/// <summary>
	/// Mirrors the batting boost flow. A token is used when any remain; otherwise currency is
	/// checked against the definition's price, and a shortfall opens the premium insufficient-funds
	/// screen.
	/// </summary>
	IEnumerator PitchingBoost()
	{
		BoostDefResult pitchingDef = ApplicationLogic.TeamPitchingDef;

		if (pitchingDef == null)
		{
			yield break;
		}

		if (UserLogic.TeamPitchingBoostCount() > 0 ){
			PurchaseTeamPitchingBoostUsingTokenRequest tokenRequest = new PurchaseTeamPitchingBoostUsingTokenRequest();
			yield return StartCoroutine(ActivatePitchingBoost(tokenRequest));
		} else {
			if (!GameLogic.HasEnoughCurrency(pitchingDef.price, pitchingDef.currency))
			{
				InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Premium );
				yield return StartCoroutine(fundsCommand.RunAndWait());
				fundsCommand.Destroy();
				yield break;
			}

			PurchaseTeamPitchingBoostUsingCurrencyRequest tokenRequest = new PurchaseTeamPitchingBoostUsingCurrencyRequest();
			yield return StartCoroutine(ActivatePitchingBoost(tokenRequest));
		}
	}

	IEnumerator ActivatePitchingBoost(Request request) {
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, request, "Purchasing Pitching Boost");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success) {
			yield break;
		}
		
		bool isActive = UserLogic.HandleTeamBoost(request);
		if ( isActive ) {
			ApplicationSession.Instance.activeUser.team.isPitchingBoosted = true;
		
			if (request is PurchaseTeamPitchingBoostUsingTokenRequest) {
				yield return StartCoroutine(pitcherPanel.boostEntry.DecrementCount());
			}
		}	
	
		// Pitching bias is recomputed from the opponent's pitching ability after any successful
		// request, even if the boost did not activate.
		gameData.pitchingBias = ScoutingLogic.PitchingBias(gameData.opponent.pitchingAbility);
		pitcherPanel.RefreshBoost();
	}

	IEnumerator RunPlayerInfo(PlayerResult player)
	{
		pitcherPanel.Hide(hide: true);

		PlayerInfoCommand infoCommand = PlayerInfoCommand.Create(this, player, ApplicationSession.Instance.activeUser.team.logoSku);
		yield return StartCoroutine(infoCommand.RunAndWait());
		infoCommand.Destroy();

		pitcherPanel.Hide(hide: false);
	}

	/// <summary>
	/// Purchased slots swap the current starter for the slot's starter. They save only when the
	/// slot differs from the selected one and still has starts. Locked slots hide the nav bar while
	/// the purchase runs, then restore it. Unlockable slots do nothing.
	/// </summary>
	IEnumerator HandleSlot(PitcherSlotEntry slotEntry)
	{
		switch (slotEntry.SlotState)
		{
			case PitcherSlotEntry.State.Purchased:
				RosterLogic.SetNewStartingPitcher(pitcherPanel.CurrentStartingPitcher, RosterLogic.GetPlayerById(slotEntry.Result.starterId.Value));
				pitcherPanel.SetNewPitcher(slotEntry);
				
				if (selectedPitcherSlot != slotEntry.Result.slotId) {
					selectedPitcherSlot = slotEntry.Result.slotId;
					
					if (slotEntry.HasAnyStarts) {
						yield return StartCoroutine(SaveSelectedPitcherSlot(false));
					}
				}
				break;
			case PitcherSlotEntry.State.Locked:
				navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
				MenuNavCommand.Instance.UpdateHandle(navHandle);

				pitcherPanel.Hide(hide: true);
				yield return StartCoroutine(PurchaseSlot(slotEntry));

				navHandle = MenuNavCommand.TemplateNavAndCurrency(navHandle);
				MenuNavCommand.Instance.UpdateHandle(navHandle);

				// The purchase may change the selected slot, so the Next state is recomputed from
				// it.
				HandleOnEnergyValueChange(pitcherPanel.SelectedSlot.HasAnyStarts);

				pitcherPanel.Hide(hide: false);
				break;
			case PitcherSlotEntry.State.Unlockable:
				break;
		}
	}

	IEnumerator ViewPitcherRoster()
	{
		EventLogic.LogPitcherRoster();

		pitcherPanel.Hide(hide: true);
		pitcherCommand = RosterPitchersCommand.Create(this);
		yield return StartCoroutine(pitcherCommand.RunAndWait());
		pitcherCommand.Destroy();

		// Reselects the slot whose starter is now the starting pitcher. Slots with no starter are
		// skipped, and if none match, the previous selection stays.
		foreach ( PitcherSlotResult slot in ApplicationSession.Instance.AllPitcherSlots ) {
			if ( slot.starterId != null && (long)slot.starterId == RosterLogic.StartingPitcher.id ) {
				selectedPitcherSlot = slot.slotId;
			}
		}
		
		pitcherPanel.Refresh();

		pitcherPanel.Hide(hide: false);
	}

	IEnumerator PurchaseSlot(PitcherSlotEntry slotEntry)
	{
		// The insufficient-funds screen uses the slot's own currency and ends the purchase without
		// asking for confirmation.
		if (!GameLogic.HasEnoughCurrency(slotEntry.Def.price, slotEntry.Def.currency))
		{
			InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, slotEntry.Def.currency);
			yield return StartCoroutine(fundsCommand.RunAndWait());
			fundsCommand.Destroy();
			yield break;
		}

        ConfirmationCommand confirm = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice, null, "WOULD YOU LIKE TO PURCHASE THIS PITCHER SLOT?", "PURCHASE", "PITCHER SLOT", false);
        yield return StartCoroutine(confirm.RunAndWait());
        confirm.Destroy();

        if (confirm.Result != ConfirmationCommand.ConfirmationResult.Yes)
        {
            yield break;
        }

		PurchaseStartingPitcherSlotRequest slotRequest = new PurchaseStartingPitcherSlotRequest();
		slotRequest.args.sku = slotEntry.Def.sku;

		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, slotRequest, "Purchasing Pitcher Slot");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			yield break;
		}

		// On success the roster takes the bought slot, its starter replaces the current one, and
		// the entry is marked purchased and selected before saving without exiting.
		RosterLogic.HandlePurchaseSlot(slotRequest.response.result);
		RosterLogic.SetNewStartingPitcher(pitcherPanel.CurrentStartingPitcher, slotRequest.response.result.starter);
		slotEntry.Purchase(slotRequest.response.result.slot);
		selectedPitcherSlot = slotEntry.Result.slotId;

		pitcherPanel.Refresh();

		yield return StartCoroutine(SaveSelectedPitcherSlot(false));
	}

	IEnumerator ReplenishPitcher(PitcherSlotEntry slotEntry)
	{
		PurchasePitcherEnergyCommand energyCommand = PurchasePitcherEnergyCommand.Create(this, slotEntry);
		yield return StartCoroutine(energyCommand.RunAndWait());
		energyCommand.Destroy();
		// A null SlotResult means no energy was bought, so nothing changes.
		if (energyCommand.SlotResult == null)
		{
			yield break;
		}

		pitcherPanel.FillPitcherSlot(slotEntry, energyCommand.SlotResult);
		selectedPitcherSlot = slotEntry.Result.slotId;

		yield return StartCoroutine(SaveSelectedPitcherSlot(exitOnComplete: false));
		pitcherPanel.SetNewPitcher(slotEntry);
	}

	public IEnumerator SaveSelectedPitcherSlot(bool exitOnComplete)
	{
		// Set before any request, so only a failed request below turns it into Failure.
		result = Result.Ok;
		// With no slot selected, no request is made; Exit still runs if requested.
		if (selectedPitcherSlot == -1)
		{
			if (exitOnComplete)
			{
				Exit();
			}
			yield break;
		}

		// Next stays disabled while the request is in flight and is re-enabled whatever the
		// outcome.
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Disabled;
		MenuNavCommand.Instance.UpdateHandle(navHandle);

		SelectPitcherSlotRequest selectSlotRequest = new SelectPitcherSlotRequest();
		selectSlotRequest.args.slotId = selectedPitcherSlot;
        // The property gives a team id only with a free friendly game. The IsFriendlyGame flag on
        // gameData then overrides it with the friend's team id, even when the friend has no free
        // game.
        selectSlotRequest.args.friendlyGameOpponentTeamId = FriendlyGameOpponentTeamId;
        if (gameData.IsFriendlyGame) {
            selectSlotRequest.args.friendlyGameOpponentTeamId = gameData.friend.teamId;
        }

		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, selectSlotRequest, "Setting Pitcher Slot");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		navHandle.nextButtonState = MenuNavCommand.ButtonState.Enabled;
		MenuNavCommand.Instance.UpdateHandle(navHandle);

		// On failure with exit requested, NotifyComplete ends the command instead of Exit.
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			result = Result.Failure;
			if (exitOnComplete)
			{
				NotifyComplete();	
			}
			yield break;
		}

		// The server response replaces the session's batting and fielding lineups and its team.
		ApplicationSession.Instance.activeUser.roster.battingLineup = selectSlotRequest.response.result.battingLineup;
		ApplicationSession.Instance.activeUser.roster.fieldingLineup = selectSlotRequest.response.result.fieldingLineup;
		ApplicationSession.Instance.activeUser.team = selectSlotRequest.response.result.team;

		if (exitOnComplete)
		{
			Exit();
		}
	}

	private void HandleOnEnergyValueChange(bool enoughStarts)
	{
		// Next is enabled for a free friendly game or a slot with starts. Otherwise the key is
		// added locally before being sent, so later calls see it and send it only once.
		if (IsFriendlyGame || enoughStarts) {
			navHandle.nextButtonState = MenuNavCommand.ButtonState.Enabled;
			MenuNavCommand.Instance.UpdateHandle(navHandle);
		} else {
			if (!ApplicationSession.Instance.activeUser.userResult.storyProgress.ContainsKey(kNormalPitcherSlot))
			{
				ApplicationSession.Instance.activeUser.userResult.storyProgress.Add(kNormalPitcherSlot, "1");
				StartCoroutine(SetProgress());
			}
			
			navHandle.nextButtonState = MenuNavCommand.ButtonState.Disabled;
			MenuNavCommand.Instance.UpdateHandle(navHandle);
		}
	}

    /// <summary>
    /// True only with a friend who still has a free friendly game.
    /// </summary>
    private bool IsFriendlyGame {
        get {
            return gameData.friend != null && gameData.friend.hasFreeFriendlyGame;
        }
    }

	private long? FriendlyGameOpponentTeamId {
		get {
			if (IsFriendlyGame) {
				return gameData.friend.teamId;
			}
			return null;
		}
	}

	void OnBackButton()
	{
		result = Result.Back;
		Exit();
	}

	void OnNextButton()
	{
		StartCoroutine(SaveSelectedPitcherSlot(exitOnComplete: true));
	}

	void OnPurchaseEnter()
	{
		pitcherPanel.Hide(true);
	}

	void OnPurchaseExit()
	{
		pitcherPanel.Hide(true);
	}

	protected override void OnSuspend()
	{
		pitcherPanel.Hide(true);
	}

	protected override void OnResume()
	{
		pitcherPanel.Hide(false);
	}
	
	void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack              = OnBackButton;
		navHandle.onNext              = OnNextButton;
		navHandle.backButtonState     = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState     = MenuNavCommand.ButtonState.Visible;
		navHandle.currencyDisplay     = MenuNavCommand.CurrencyFlags.Premium;
		navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Premium;     
		// Applies the streak timer template on top of the settings above.
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		// Releases the panel on exit by calling OnDestroy directly.
		OnDestroy();
		base.OnExit();
	}

	protected override void OnDestroy()
	{
		if (pitcherPanel != null)
		{
			pitcherPanel.OnEnergyValueChange -= HandleOnEnergyValueChange;
			pitcherPanel.Destroy();
		}
	}
}
