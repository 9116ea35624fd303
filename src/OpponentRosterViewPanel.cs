/*
 * Lists another team's lineup under the opponent-lineup title. Init passes the fielding lineup and
 * bench to the base list panel, switches to position sorting, runs the base Init with no role and
 * then creates one entry for each player in lineupResult.players.
 */
using System;
using Baseball.DAO.Results;

public class OpponentRosterViewPanel : PlayerSelectListPanel
{
    public static OpponentRosterViewPanel Create()
    {
        return PanelHelper.Create<OpponentRosterViewPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }
    
    public void Init (LineupResult lineupResult, Boolean isInGame = false)
    {
        SetLineups(lineupResult.fieldingLineup, lineupResult.bench);
        
        DefaultToPositionSorting();
        Init(PlayerRole.None, lineupResult.players);

        titleLabel.text = StringTable.GetString("choice.opponentLineup");        
        foreach (PlayerResult player in lineupResult.players)
        {
            CreateEntry(player, isInGame, lineupResult);
        }
    }        
}
