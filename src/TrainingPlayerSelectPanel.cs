/*
 * Player picker for training that fills a PlayerSelectListPanel from the given players using the
 * active user's roster lineups, then picks the role, the sort and the title from the training
 * type.
 */
using UnityEngine;
using System.Collections.Generic;

using Baseball.DAO.Results;

public class TrainingPlayerSelectPanel : PlayerSelectListPanel
{
	public static TrainingPlayerSelectPanel Create()
	{
		return PanelHelper.Create<TrainingPlayerSelectPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}
	
	public void Init(TrainingCommand.TrainingType trainingType, List<PlayerResult> allPlayers)
	{
		RosterResult roster = ApplicationSession.Instance.activeUser.roster;
		
		SetLineups(roster.fieldingLineup, roster.bench);
		
		foreach (PlayerResult player in allPlayers)
		{
			CreateEntry(player, false);
		}

		// Batter training maps to the Batter role, and every other type maps to Pitcher; the title
		// below follows the same split.
		PlayerRole role = trainingType == TrainingCommand.TrainingType.Batter ? PlayerRole.Batter : PlayerRole.Pitcher;
		base.Init(role, allPlayers);

		DefaultToPositionSorting();

		titleLabel.text = trainingType == TrainingCommand.TrainingType.Batter ? StringTable.GetExpandedString("choice.training.player") : StringTable.GetExpandedString("choice.training.pitcher");
	}
}
