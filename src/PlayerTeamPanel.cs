/*
 * Builds a team info panel through PanelHelper, sets its clubhouse and promote or demote
 * permission flags, then calls the inherited Init with the team data and true.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerTeamPanel : TeamInfoPanel
{
    public PlayerTeamPanel() { }

    public static PlayerTeamPanel Create(TeamInfoResult teamInfo, bool canViewClubhouse, bool canPromoteOrDemote)
    {
        var panel = PanelHelper.Create<PlayerTeamPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        panel.canViewClubhouse = canViewClubhouse;
        panel.canPromoteOrDemote = canPromoteOrDemote;
        panel.Init(teamInfo, true);
        return panel;
    }
}
