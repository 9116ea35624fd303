/*
 * Lists the players that can be combined for one role, sorted by upgrade readiness. Init sets the
 * lineups, entry state and sorting before calling the base Init, then adds one entry per eligible
 * player.
 */
using UnityEngine;
using Baseball.DAO.Results;
using System.Collections.Generic;

public class CombinePlayerSelectPanel : PlayerSelectListPanel
{
    public static CombinePlayerSelectPanel Create()
    {
        return PanelHelper.Create<CombinePlayerSelectPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }

    public void Init(PlayerRole combineType, List<PlayerResult> allPlayers)
    {
        RosterResult activeRoster = ApplicationSession.Instance.activeUser.roster;
        // Lineups and readiness sorting are set before base.Init, so the base list is set up with
        // this state already in place.
        SetLineups ( activeRoster.fieldingLineup , activeRoster.bench);

        playerInfoState = PlayerInfoEntryState.UpgradeReadiness;
        DefaultToReadinessSorting();

        base.Init(combineType, allPlayers);
        this.titleLabel.text = combineType == PlayerRole.Batter ? StringTable.GetExpandedString("choice.combine.player") : StringTable.GetExpandedString("choice.combine.pitcher");

        foreach(PlayerResult player in allPlayers)
        {
            // Skips players of the other role and players already at the max rank. For example,
            // with Batter chosen, a batter at max rank and any pitcher both get no entry.
            if (player.role != combineType || player.rank == ApplicationSession.Instance.maxPlayerRank) continue;
            CreateEntry(player, false, null);
        }

        // The scroll view reset is deferred through the OneTick coroutine after every entry has
        // been created.
        StartCoroutine( OneTick(this.scrollView, Vector2.zero, false));
    }
}
