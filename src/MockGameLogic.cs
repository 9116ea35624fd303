/// <summary>
/// Builds a fake game in ApplicationSession so batting can run without a server: PrepareGame
/// creates a started game with two nine-player teams, forces the running experiments, and creates a
/// user from the home team. UpdateGameState then rewrites the current inning's batter and base
/// runners from the batting team's lineup, and ForceHandedness overwrites the random handedness
/// that CreatePlayer gives each player. PrepareGame must run first, because the other two public
/// methods read activeGameSession. Each team's player ids, lineups and pitcher are derived from one
/// base id, and appearance and handedness come from UnityEngine.Random.
/// </summary>
public static class MockGameLogic
{
    /// <summary>
    /// The home team id also serves as the home team's base player id, so home players get ids 1 to
    /// 9.
    /// </summary>
    private const long kHomeTeamId = 1;
    private const long kAwayTeamId = 2;

    public static void PrepareGame()
    {
        // The session has to be assigned before CreateUser below, which reads homeTeam from it.
        ApplicationSession.Instance.activeGameSession = CreateGameSession();

        // Currently this value is forcibly set by the server. But we don't have an option
        // to submit a custom control type from the debug menu so we have to set it manually.
        ApplicationSession.Instance.runningExperiments = MockGameLogic.CreateRunningExperiments();

        ApplicationSession.Instance.activeUser = CreateUser(ApplicationSession.Instance.activeGameSession.game.homeTeam);
    }

    public static void UpdateGameState(bool isPlayerOnFirst, bool isPlayerOnSecond, bool isPlayerOnThird)
    {
        // The inning is changed in place on the active session, and nothing new is created apart
        // from the batter object.
        var gameSession = ApplicationSession.Instance.activeGameSession;
        // Runners fill lineup slots 0 to 2 and the batter is slot 3, so the batting lineup needs
        // at least four entries. Mock teams have nine.
        var battingLineup = GameLogic.BattingTeam.battingLineup;
        var pitcherId = GameLogic.FieldingTeam.pitcher.playerId;
        // The PlaySummary only collects the runners and the batter, which are then copied into the
        // inning.
        var playSummary = new Baseball.DAO.Game.PlaySummary();

        if (isPlayerOnFirst)
        {
            playSummary.playerOnFirst = new Baseball.DAO.Game.Runner(
                battingLineup[0],
                pitcherId,
                false
            );
        }
        if (isPlayerOnSecond)
        {
            playSummary.playerOnSecond = new Baseball.DAO.Game.Runner(
                battingLineup[1],
                pitcherId,
                false
            );
        }
        if (isPlayerOnThird)
        {
            playSummary.playerOnThird = new Baseball.DAO.Game.Runner(
                battingLineup[2],
                pitcherId,
                false
            );
        }

        // If the batting lineup is 11 to 19, for example, runners on first, second and third are
        // 11, 12 and 13, and the batter is 14.
        playSummary.batter = battingLineup[3];
        gameSession.game.inning.batter = new Baseball.DAO.Game.Batter();
        gameSession.game.inning.batter.playerId = playSummary.batter;
        // A base that was not requested is copied unchanged from the fresh PlaySummary, so any
        // runner left there by an earlier call is replaced as well.
        gameSession.game.inning.onFirst = playSummary.playerOnFirst;
        gameSession.game.inning.onSecond = playSummary.playerOnSecond;
        gameSession.game.inning.onThird = playSummary.playerOnThird;
    }

    /// <summary>
    /// Every player on both teams gets the same values, which replaces the random handedness set in
    /// CreatePlayer.
    /// </summary>
    public static void ForceHandedness(PlayerHandedness batterHandedness, PlayerHandedness pitcherHandedness)
    {
        foreach (var gamePlayer in ApplicationSession.Instance.activeGameSession.game.homeTeam.players)
        {
            gamePlayer.battingHandedness = batterHandedness;
            gamePlayer.throwingHandedness = pitcherHandedness;
        }

        foreach (var gamePlayer in ApplicationSession.Instance.activeGameSession.game.awayTeam.players)
        {
            gamePlayer.battingHandedness = batterHandedness;
            gamePlayer.throwingHandedness = pitcherHandedness;
        }
    }

    /// <summary>
    /// The user's roster shares the lineup and bench lists of the team passed in, and it gets an
    /// empty buff list and a new balance.
    /// </summary>
    private static User CreateUser(Baseball.DAO.Game.GameTeam team)
    {
        var rosterResults = new Baseball.DAO.Results.RosterResult();

        rosterResults.battingLineup = team.battingLineup;
        rosterResults.fieldingLineup = team.fieldingLineup;
        rosterResults.bench = team.bench;
        rosterResults.buffs = new System.Collections.Generic.List<Baseball.DAO.Results.BuffResult>();
        rosterResults.players = CreatePlayerResults(team.players);

        var teamResults = new Baseball.DAO.Results.TeamResult();
        // The team id is always the home id and the level is always 10, whichever team is passed
        // in.
        teamResults.id = kHomeTeamId;
        teamResults.level = 10;

        var user = new User();
        user.balance = new Baseball.DAO.Results.BalanceResult();
        user.roster = rosterResults;
        user.team = teamResults;

        return user;
    }

    /// <summary>
    /// Makes one PlayerResult for each GamePlayer, keeping their order.
    /// </summary>
    private static System.Collections.Generic.List<Baseball.DAO.Results.PlayerResult> CreatePlayerResults(System.Collections.Generic.List<Baseball.DAO.Game.GamePlayer> players)
    {
        var list = new System.Collections.Generic.List<Baseball.DAO.Results.PlayerResult>();
        foreach (var player in players)
        {
            list.Add(new Baseball.DAO.Results.PlayerResult(player));
        }
        return list;
    }

    private static System.Collections.Generic.List<string> CreateRunningExperiments()
    {
        // Returns a list that holds only the battingControl experiment name.
        return new System.Collections.Generic.List<string>() {"battingControl"};
    }

    private static GameSession CreateGameSession()
    {
        var gameSession = new GameSession();
        gameSession.id = "1";
        gameSession.game = CreateGame();

        return gameSession;
    }


    /// <summary>
    /// The game starts in the Started state with an empty InteractiveGameState, and away players
    /// are created before home players.
    /// </summary>
    private static Baseball.DAO.Game.Game CreateGame()
    {
        var game = new Baseball.DAO.Game.Game();
        game.awayTeam = CreateAwayTeam();
        game.inning = CreateInning();
        game.homeTeam = CreateHomeTeam();
        game.state = GameState.Started;
        game.interactiveState = new Baseball.DAO.Game.InteractiveGameState();

        return game;
    }

    private static Baseball.DAO.Game.Inning CreateInning()
    {
        var inning = new Baseball.DAO.Game.Inning();
        inning.atBatCount = 4;
        inning.batter = new Baseball.DAO.Game.Batter();
        // Player id 4 falls in the home range of 1 to 9, and UpdateGameState replaces this batter
        // with slot 3 of the batting lineup.
        inning.batter.playerId = 4;
        inning.frame = InningFrame.Bottom;
        inning.number = 1;

        return inning;
    }

    private static Baseball.DAO.Game.GameTeam CreateHomeTeam()
    {
        return CreateTeam(kHomeTeamId, "Home Team", kHomeTeamId);
    }
    
    private static Baseball.DAO.Game.GameTeam CreateAwayTeam()
    {
        // Home players take ids 1 to 9 and away players 11 to 19, so ids never overlap between
        // teams. Each team's pitcher is its base id.
        return CreateTeam(kAwayTeamId, "Away Team", 11);
    }

    /// <summary>
    /// For base 11, both lineups are 11 to 19, the pitcher is 11, and the nine players have ids 11
    /// to 19.
    /// </summary>
    private static Baseball.DAO.Game.GameTeam CreateTeam(long teamId, string name, long basePlayerId)
    {
        // The bench and the relievers share this one list instance, so adding to either one also
        // changes the other.
        var empty = new System.Collections.Generic.List<long>();
        var firstIndex = basePlayerId;
        // Lineups cover nine ids (the base up to base+8), one for each of the nine
        // players that CreatePlayers makes.
        var lastIndex = basePlayerId + 9;

        var gameTeam = new Baseball.DAO.Game.GameTeam();
        gameTeam.battingLineup = GetRange(firstIndex, lastIndex);
        gameTeam.bench = empty;
        gameTeam.fieldingLineup = GetRange(firstIndex, lastIndex);
        gameTeam.id = teamId;
        gameTeam.inningRuns = new System.Collections.Generic.List<int>();
        gameTeam.name = name;
        // The pitcher's id equals the base id, which is the id of the first player that
        // CreatePlayers builds.
        gameTeam.pitcher = CreatePitcher(basePlayerId);
        gameTeam.players = CreatePlayers(teamId, basePlayerId);
        gameTeam.relievers = empty;

        return gameTeam;
    }

    /// <summary>
    /// The range is half-open, so GetRange(1, 10) returns 1 to 9, and it returns an empty list when
    /// min is not less than max.
    /// </summary>
    private static System.Collections.Generic.List<long> GetRange(long min, long max)
    {
        var lineup = new System.Collections.Generic.List<long>();
        for (long i = min; i < max; ++i)
        {
            lineup.Add(i);
        }
        return lineup;
    }

    private static System.Collections.Generic.List<Baseball.DAO.Game.GamePlayer> CreatePlayers(long teamId, long basePlayerId)
    {
        var result = new System.Collections.Generic.List<Baseball.DAO.Game.GamePlayer>();
        for (int i = 0; i < 9; ++i)
        {
            // Positions are cast from 1 to 9, so each player on a team gets a different primary
            // position value.
            result.Add(CreatePlayer(teamId, basePlayerId + i, (PlayerPosition)(i + 1)));
        }
        return result;
    }

    private static Baseball.DAO.Game.GamePlayer CreatePlayer(long teamId, long playerId, PlayerPosition position)
    {
        var gamePlayer = new Baseball.DAO.Game.GamePlayer();
        gamePlayer.battingHandedness = GetRandomBattingHandedness();
        gamePlayer.facialHairType = EnumHelper.GetRandomValue<PlayerFacialHairType>();
        gamePlayer.firstName = "Player";
        gamePlayer.hairColor = EnumHelper.GetRandomValue<PlayerHairColor>();
        gamePlayer.hairType = EnumHelper.GetRandomValue<PlayerHairType>();
        gamePlayer.id = playerId;
        // The id is zero-padded to two digits for both the jersey number and the last name, so 4
        // becomes "04" and 11 stays "11".
        gamePlayer.jerseyNumber = playerId.ToString("D2");
        gamePlayer.lastName = playerId.ToString("D2");
        gamePlayer.playerType = PlayerType.TORRIFEN;
        gamePlayer.primaryPosition = position;
        gamePlayer.skinTone = EnumHelper.GetRandomValue<PlayerSkinTone>();
        gamePlayer.teamId = teamId;
        gamePlayer.throwingHandedness = GetRandomThrowingHandedness();
        return gamePlayer;
    }

    private static PlayerHandedness GetRandomBattingHandedness()
    {
        // Random.value lies between 0 and 1: below 0.5 gives Right, from 0.5 up to 0.75 gives Left
        // (for example 0.6), and 0.75 or more gives Switch, which works out to about one half, one
        // quarter and one quarter.
        float prob = UnityEngine.Random.value;
        if (prob < 0.5f)
        {
            return PlayerHandedness.Right;
        }
        if (prob < 0.75f)
        {
            return PlayerHandedness.Left;
        }
        return PlayerHandedness.Switch;
    }

    private static PlayerHandedness GetRandomThrowingHandedness()
    {
        // Roughly one player in four throws left-handed, and all the others throw right-handed.
        if (UnityEngine.Random.value < 0.25f)
        {
            return PlayerHandedness.Left;
        }
        return PlayerHandedness.Right;
    }

    private static Baseball.DAO.Game.Pitcher CreatePitcher(long id)
    {
        var pitcher = new Baseball.DAO.Game.Pitcher();
        pitcher.playerId = id;
        // Every mock pitcher is created with the Starter specialization.
        pitcher.specialization = PlayerSpecialization.Starter;
        return pitcher;
    }
}
