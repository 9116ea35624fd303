/*
 * Starts or resumes a game on the server. The resume flag and GameData pick one of five request
 * types, which is then executed. On success it logs the start, extracts the StartGameResult and
 * updates the pending friendly game count. On a resume, GameData is rebuilt from the server
 * result. CommandResult keeps its default Ok unless the request fails.
 */
using System.Collections;
using System.Linq;
using Baseball.DAO.Results;

public class GameRequestCommand : TypedBaseCommand<GameRequestCommand>
{
    public Baseball.DAO.Results.StartGameResult GameResult { get; private set; }
    public GameData GameData { get; private set; }
    
    public enum Result
    {
        Ok,
        Error
    }

    public Result CommandResult { get; private set; }

    public static GameRequestCommand Create(BaseCommand parent, GameData gameData)
    {
        GameRequestCommand cmd = Create(parent);
        cmd.GameData = gameData;
        return cmd;
    }

    protected override IEnumerator RunInternal()
    {
        Request gameRequest = CreateRequest();
		
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, gameRequest, "Starting Game");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        
        // On failure, GameResult stays null.
        if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			CommandResult = Result.Error;
            yield break;
        }

		if (ApplicationLogic.IsGameResumeAvailable)
		{
			EventLogic.LogGameResumed();
		}
		else if (GameData.activeBatters != null)
		{
			// The batter count is logged only when activeBatters is set.
			EventLogic.LogGamePlayGameStart(GameData.activeBatters.Count);
		}

		GameResult = GetStartGameResult(gameRequest);
		ApplicationLogic.UpdateFriendlyGamesCount(GameResult.pendingFriendlyGames);
	}

    private Request CreateRequest()
    {
        // A resumable game takes precedence over anything in GameData.
        return ApplicationLogic.IsGameResumeAvailable ? (Request)CreateResumeRequest() : (Request)CreateGameRequest();
    }

    private ResumeGameRequest CreateResumeRequest()
    {
		ResumeGameRequest rgr = new ResumeGameRequest();
        rgr.args.gameId = ApplicationSession.Instance.resumableGameId; //We are totally locking on THIS game d00d
        return rgr;
    }

    /// <summary>
    /// The checks run in order: rematch, then friendly, then standard. For example, a rematch of a
    /// friendly game sends StartRematchRequest.
    /// </summary>
    private Request CreateGameRequest()
    {
        if (GameData.IsRematch)
        {
            return CreateStartRematchRequest();
        }
        
        if (GameData.gameType == GameType.Friendly)
        {
            return FriendlyRequest();
        }
        
        return CreateStartGameRequest();
    }

    private Request FriendlyRequest()
    {
	    // With a pending friendly game from the friend, that game is accepted by its id. Otherwise
	    // a new friendly game is started against the opponent.
	    return AcceptGame ? (Request)CreateAcceptFriendlyGameRequest() : CreateStartFriendlyGameRequest();
    }

    private StartRematchRequest CreateStartRematchRequest()
    {
        StartRematchRequest srmr = new StartRematchRequest();
        // The rematch is identified by the game history id, not by the opponent.
        srmr.args.gameHistoryId = GameData.gameHistoryId;
        srmr.args.arcadeBatters = GameData.activeBatters;
        
        return srmr;
    }
    
	private StartFriendlyGameRequest CreateStartFriendlyGameRequest()
	{
		StartFriendlyGameRequest sgr = new StartFriendlyGameRequest();
		sgr.args.opponentId = GameData.opponent.teamId;
		sgr.args.arcadeBatters = GameData.activeBatters;
		return sgr;
	}
	
	private AcceptFriendlyGameRequest CreateAcceptFriendlyGameRequest()
    {
	    AcceptFriendlyGameRequest afg = new AcceptFriendlyGameRequest();
	    afg.args.gameId = GameData.friend.friendlyGame.gameId;
	    afg.args.arcadeBatters = GameData.activeBatters;
	    return afg;
    }
	

	private StartGameRequest CreateStartGameRequest()
	{
		StartGameRequest sgr = new StartGameRequest();
		sgr.args.opponentId = GameData.opponent.teamId;
		sgr.args.arcadeBatters = GameData.activeBatters;
		
		// First throws if no slot's starter matches the starting pitcher. Slots without a
		// starter are skipped.
		PitcherSlotResult chosenPitcher = ApplicationSession.Instance.AllPitcherSlots.First(s => s.starterId.HasValue && s.starterId.Value == RosterLogic.StartingPitcher.id);
		
		// The energy fields are copied from the chosen pitcher's slot.
		sgr.args.energyLastValue = chosenPitcher.energyLastValue;
		sgr.args.energyRegenStartDelta =chosenPitcher.energyRegenStartDelta;
		// Converted from the slot's start time to a Unix timestamp.
		sgr.args.startTime = DateTimeHelper.GetUnixTimestamp(chosenPitcher.startTime);
		sgr.args.currentEnergy = chosenPitcher.GetPitcherEnergy();
		
 		return sgr;
	}

	private Baseball.DAO.Results.StartGameResult GetStartGameResult(Request gameRequest)
	{
		// The request is matched by its runtime type. Any type not listed returns null.
		if (gameRequest is StartRematchRequest)
        {
            return ((StartRematchRequest) gameRequest).response.result;
        }
        
        if (gameRequest is StartGameRequest)
        {
			return ((StartGameRequest) gameRequest).response.result;
        }
		
        if (gameRequest is ResumeGameRequest)
        {
			Baseball.DAO.Results.StartGameResult result = ((ResumeGameRequest) gameRequest).response.result;
			// The opponent and league values come from the away team of the resumed game.
			GameData = new GameData(new OpponentResult(result), result.game.awayTeam.leagueDivision, result.game.awayTeam.leaguePosition); // Update game data so scoreboard uses it.
			if (result.friend != null) // This isn't ideal, but at the time of writing this is the simplest way to get the friend information to apply to the resume backdrop, iow unntil we stop using GameData, and use the StartResult for the backdrop.
			{
				GameData.SetFriend(result.friend);
			}
			return result;
			
        }
        if (gameRequest is StartFriendlyGameRequest)
        {
			return ((StartFriendlyGameRequest) gameRequest).response.result;
        }
        if(gameRequest is AcceptFriendlyGameRequest)
        {
	        return ((AcceptFriendlyGameRequest) gameRequest).response.result;
        }
        return null;
	}

	private bool AcceptGame
    {
        // True only when a friend is set and that friend has a pending friendly game.
        get { return GameData.friend != null && GameData.friend.friendlyGame != null; }
	}

}
