/*
 * Runs the pre-game flow for a head-to-head game as a chain of child commands: an optional
 * inventory check, then opponent selection, starting pitcher and starting lineup, ending with
 * PlayGame or MainMenu. A friendly-game deep link skips opponent selection and goes to the pitcher
 * or lineup step depending on whether the friend already has a friendly game. activeCommand holds
 * the running child, and HandleOnComplete branches on its type and result to go forward, step back
 * or exit. The nav handle created after the inventory check is destroyed in OnExit.
 */
using Baseball;
using System.Collections;

public class H2HCommand : TypedBaseCommand<H2HCommand>
{
	public enum Result
	{
		MainMenu,
		PlayGame	
	}

	/// <summary>
	/// Defaults to MainMenu, the first enum value, so exits that never set it, such as the back
	/// button or a failed inventory check, report MainMenu.
	/// </summary>
	public Result result;
	public GameData gameData;

	PlayGameDeepLink deepLink;

	BaseCommand activeCommand;
	MenuNavCommand.NavHandle navHandle;

	public static H2HCommand Create(BaseCommand parent, PlayGameDeepLink deeplink)
	{
		H2HCommand command = TypedBaseCommand<H2HCommand>.Create (parent);
		command.deepLink = deeplink;

		return command;
	}

	protected override void OnRun()
	{
		gameData = new GameData();
		SetGameHistory();
		StartCoroutine(PreGame());
	}

	IEnumerator PreGame()
	{
		// Check inventory first
		if (UserLogic.IsInventoryOverCapacity())
		{
			var cic = TypedBaseCommand<CheckInventoryCommand>.Create(this);
			yield return StartCoroutine(cic.RunAndWait());
			cic.Destroy();
			if (cic.result!=CheckInventoryCommand.Result.Success)
			{
				Exit();
				yield break;
			}
		}

		CreateHandle();

		CheckForDeepLink();
	}

	void CheckForDeepLink()
	{
		if(deepLink is PlayFriendlyGameDeepLink)
		{
			var fgDeepLink = deepLink as PlayFriendlyGameDeepLink;
			gameData.SetFriend(fgDeepLink.friend);
			gameData.opponent = fgDeepLink.opponent;
			gameData.gameType = GameType.Friendly;

			// An existing friendly game skips the pitcher step and goes straight to the lineup.
			if(fgDeepLink.friend.friendlyGame != null)
			{
				StartingLineup();
				return;
			}

			StartingPitcher();

			return;
		}

		// Move on to opponent
		Opponent ();
	}

	void SetGameHistory()
	{
		if (deepLink!=null && deepLink is PlayOpponentDeepLink)
		{
			// set gameHistoryId
			gameData.gameHistoryId = (deepLink as PlayOpponentDeepLink).gameHistoryId;
		}
	}

	void OnBackButton()
	{
		Exit ();
	}

	void StartingPitcher()
	{
		// When the user setting hides the pitcher step, the flow goes directly to the lineup.
		if (!UserLogic.ShowStartingPitcher)
		{
			StartingLineup ();
			return;
		}

		var spCommand = StartingPitcherCommand.Create (this, gameData);
		spCommand.OnComplete += HandleOnComplete;
		activeCommand = spCommand;
		spCommand.Run ();
	}

	void StartingLineup()
	{
		// Only a friendly deep link whose game is in PlayTurn uses the friends lineup screen;
		// every other case uses the full lineup.
		if (IsChallengedPlayerInFriendlyGame)
		{
			FriendlyLineup();
			return;
		}

		FullLineup();
	}

	bool IsChallengedPlayerInFriendlyGame
	{
		get
		{
			// check for correct deeplink
			if (!(deepLink is PlayFriendlyGameDeepLink))
				return false;

			// check for game
			if (gameData.friend.friendlyGame == null)
				return false;
			
			return (gameData.friend.friendlyGame.state == FriendlyGameClientState.PlayTurn);
		}
	}

	void FriendlyLineup()
	{
		var command = StartingLineupFriendsCommand.Create (this, gameData);
		command.OnComplete += HandleOnComplete;
		activeCommand = command;

		command.Run ();
	}

	void FullLineup()
	{
		var command = StartingLineupCommand.Create (this, gameData);
		command.OnComplete += HandleOnComplete;
		activeCommand = command;
		command.Run ();
	}

	void Opponent()
	{
		H2HOpponentCommand command = H2HOpponentCommand.Create (this, gameData, deepLink);
		command.OnComplete += HandleOnComplete;
		activeCommand = command;
		command.Run ();
	}

	void HandleOnComplete (BaseCommand obj)
	{
		if (activeCommand is H2HOpponentCommand)
		{
			var opCommand = activeCommand as H2HOpponentCommand;
			opCommand.OnComplete -= HandleOnComplete;
			opCommand.Destroy ();

			// Back from opponent selection ends the flow; otherwise that command's gameData
			// replaces this one before the pitcher step.
			if (opCommand.result == H2HOpponentCommand.Result.Back)
			{
				CheckReturnDeepLink ();
				result = Result.MainMenu;
				Exit ();
				return;
			}

			gameData = opCommand.gameData;
			EventLogic.LogSelectOpponent ();
			StartingPitcher ();
			return;
		}

		if (activeCommand is StartingPitcherCommand)
		{
			var spCommand = activeCommand as StartingPitcherCommand;
			spCommand.OnComplete -= HandleOnComplete;
			spCommand.Destroy ();

			
			if(spCommand.result==StartingPitcherCommand.Result.Failure)
			{
				result = Result.MainMenu;
				Exit();
				return;
			}

			if(spCommand.result==StartingPitcherCommand.Result.Ok)
			{
				StartingLineup();
				return;
			}

			// Any pitcher result other than Failure or Ok steps back: to the return deep link for
			// friendly games, otherwise to opponent selection again.
			if(deepLink is PlayFriendlyGameDeepLink)
			{
				CheckReturnDeepLink();
			}
			else
			{
				Opponent();
            }
        }

        if (activeCommand is StartingLineupCommand)
        {
            var command = activeCommand as StartingLineupCommand;
            command.Destroy();

			if(command.result==StartingLineupCommand.Result.Failure)
			{
				result = Result.MainMenu;
				Exit();
				return;
			}	

            if (command.result == StartingLineupCommand.Result.Ok)
            {
                result = Result.PlayGame;
                Exit();
                return;
            }

			// A lineup result other than Failure or Ok steps back to the pitcher screen when it is
			// shown, otherwise to the same back target as the pitcher step.
			if(UserLogic.ShowStartingPitcher)
			{
				StartingPitcher();
				return;
			}

			if(deepLink is PlayFriendlyGameDeepLink)
			{
				CheckReturnDeepLink();
			}
            else
            {
				Opponent ();
			}
		}

		if (activeCommand is StartingLineupFriendsCommand)
		{
			var command = activeCommand as StartingLineupFriendsCommand;
			command.Destroy();

			// Back from the friends lineup only interjects the return deep link and does not exit
			// this command.
			if(command.result==StartingLineupFriendsCommand.Result.Back)
			{
				CheckReturnDeepLink();
				return;
			}

			if (command.result == StartingLineupFriendsCommand.Result.Ok)
			{
				result = Result.PlayGame;
				Exit();
			}
		}
	}

	void CheckReturnDeepLink()
	{
		// Hands the deep link's return link to the application command; does nothing when there is
		// no deep link or return link.
		if(deepLink!=null && deepLink.ReturnDeepLink!=null)
		{
			ApplicationCommand.instance.MenuDeeplinkInterject(deepLink.ReturnDeepLink);
			return;
		}
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle (navHandle);

		// The selected friend is cleared only when a friendly game is actually about to be played.
		if(IsStartingFriendlyGame)
		{
			FriendLogic.CurrentlySelectedFriend = null;
		}

		base.OnExit();
	}

	bool IsStartingFriendlyGame
	{
		get
		{
			return (deepLink is PlayFriendlyGameDeepLink && result == Result.PlayGame);
		}
	}

	void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.creator = gameObject.name;
		// The nav bar's back button exits the command with its current result.
		navHandle.onBack = OnBackButton;
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Visible;
		navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
		navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		MenuNavCommand.Instance.CreateHandle (navHandle);
	}


}
