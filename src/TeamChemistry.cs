/*
 * Counts how many lineup players stand at a position they can play, shows the in-position and
 * out-of-position counts, and shows a bonus percentage that grows with the in-position count.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class TeamChemistry : MonoBehaviour
{
    public UILabel inPositionCount;
    public UILabel outOfPositionCount;
    public UILabel bonusValue;
    public Color fullBonusColor = Color.green;

    public void Init(List<PlayerResult> lineup)
    {
        var inPosition = 0;
        var outOfPosition = 0;

        for (var i = 0; i < lineup.Count; ++i)
        {
            var player = lineup[i];
            var lineupIndex = LineupLogic.GetIndexOfPlayerInLineup(player);
            var position = LineupLogic.LineupIndexToPosition(lineupIndex);

            if (IsInPosition(player, position))
            {
                inPosition++;
            }
            else
            {
                outOfPosition++;
            }
        }

        SetLabel(inPositionCount, inPosition.ToString());
        SetLabel(outOfPositionCount, outOfPosition.ToString());
        SetLabel(bonusValue, GetBonusValue(inPosition));

        // Green only once at least nine players are in position.
        bonusValue.color = inPosition >= 9 ? fullBonusColor : Color.white;
    }

    private bool IsInPosition(PlayerResult player, PlayerPosition position)
    {
        // Either the primary or the backup position counts as in position.
        return player.primaryPosition == position || player.backupPosition == position;
    }

    private void SetLabel(UILabel label, string text)
    {
        label.text = text;
    }

	private string GetBonusValue(int inPositionCount)
	{
		int valueInt = inPositionCount * ApplicationSession.Instance.settings.teamChemistryBonus;
		// With a teamChemistryBonus setting of 2 and 7 players in position, 100 + 7 * 2 gives
		// 114%.
		int percentage = 100 + valueInt;
		return percentage + "%";
	}
}
