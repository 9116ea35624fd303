/*
 * Fills one row of a batting box score from a GamePlayer with name, position and counting stats. A
 * localised no-data string appears wherever stats are missing.
 */
using Baseball.DAO.Game;

public class PlayerStatEntry : UnityEngine.MonoBehaviour
{
    #region Visuals
    public UILabel playerName;
    public UILabel position;
    public UILabel atBat;
    public UILabel runs;
    public UILabel hits;
    public UILabel rbi;
    public UILabel strikeOuts;
    public UILabel basesOnBalls;
    public UILabel average;
    #endregion

    private string noDataString;
    private GamePlayer player;

    public void Init(GamePlayer playerResult)
    {
        // Looked up before the null check, so it is set even when no player is given.
        noDataString = StringTable.GetExpandedString("generic.noData");
        player = playerResult;

        // A null player leaves every label as it was.
        if (player == null)
            return;
        
        this.playerName.text = player.PlayerName;
        this.position.text = EnumConverter.PlayerPositionToString(player.primaryPosition, player.specialization);
        var stats = playerResult.battingStats;
        // Missing batting stats put the no-data string in all seven stat columns, while name and
        // position are still filled.
        bool hasData = stats != null;
        this.atBat.text = hasData ? stats.atBats.ToString() : noDataString;
        this.runs.text = hasData ? stats.runs.ToString() : noDataString;
        this.hits.text = hasData ? stats.hits.ToString() : noDataString;
        this.rbi.text = hasData ? stats.runsBattedIn.ToString() : noDataString;
        this.strikeOuts.text = hasData ? stats.strikeOuts.ToString() : noDataString;
        this.basesOnBalls.text = hasData ? stats.walks.ToString() : noDataString;
        this.average.text = hasData ? PlayerLogic.FormatBattingAverage(stats.BattingAverage) : noDataString;
    }
}
