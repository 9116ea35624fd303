using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Comparisons for UIGrid.onCustomSort over player list entries (PlayerSelectEntrySmall or
/// PlayerSkillEntrySmall). Each sort has a natural direction (names A to Z, lineup order, highest
/// values first); the sort multiplier reverses it, and ties fall back to the player's name.
/// </summary>
public class PanelSort
{
	List<long> fieldingLineup;
	List<long> bench;
	PlayerRole playerRole;
	int sortMultiplier = 1;

	public PanelSort(List<long> fieldingLineup, List<long> bench)
	{
		this.fieldingLineup = fieldingLineup ?? new List<long>();
		this.bench = bench ?? new List<long>();
	}

	public void SetPlayerRole(PlayerRole role)
	{
		playerRole = role;
	}

	/// <summary>
	/// Multiplies into the current direction, so -1 flips it on every call.
	/// </summary>
	public void SetSortMultiplier(int multiplier)
	{
		sortMultiplier *= multiplier;
	}

	public void ResetSortMultiplier()
	{
		sortMultiplier = 1;
	}

	public int SortByName(Transform a, Transform b)
	{
		return Sort(a, b, (x, y) => 0);
	}

	public int SortBySkillName(Transform a, Transform b)
	{
		return SortByName(a, b);
	}

	public int SortByRank(Transform a, Transform b)
	{
		return Sort(a, b, (x, y) => y.rank.CompareTo(x.rank));
	}

	public int SortBySkillRank(Transform a, Transform b)
	{
		return SortByRank(a, b);
	}

	/// <summary>
	/// Players in the fielding lineup come first in lineup order (pitcher to right field), then
	/// the bench in bench order, then everyone else: pitchers by specialization, batters by primary
	/// position.
	/// </summary>
	public int SortByPosition(Transform a, Transform b)
	{
		return Sort(a, b, (x, y) => PositionKey(x).CompareTo(PositionKey(y)));
	}

	/// <summary>
	/// Hot streaks first, then no streak, then cold streaks.
	/// </summary>
	public int SortByStreak(Transform a, Transform b)
	{
		return Sort(a, b, (x, y) => StreakKey(x).CompareTo(StreakKey(y)));
	}

	/// <summary>
	/// Players closest to a combine upgrade first.
	/// </summary>
	public int SortByReadiness(Transform a, Transform b)
	{
		return Sort(a, b, (x, y) => CombineLogic.GetUpgradeReadyLevel(y).CompareTo(CombineLogic.GetUpgradeReadyLevel(x)));
	}

	/// <summary>
	/// Most unspent skill points first.
	/// </summary>
	public int SortByPoints(Transform a, Transform b)
	{
		return Sort(a, b, (x, y) => SkillsLogic.CountOfAllAvailableAbilityPoints(y).CompareTo(SkillsLogic.CountOfAllAvailableAbilityPoints(x)));
	}

	public int SortByAttribute1(Transform a, Transform b)
	{
		return SortByAttribute(a, b, 0);
	}

	public int SortByAttribute2(Transform a, Transform b)
	{
		return SortByAttribute(a, b, 1);
	}

	public int SortByAttribute3(Transform a, Transform b)
	{
		return SortByAttribute(a, b, 2);
	}

	/// <summary>
	/// Highest level first of the attribute shown in that column for the player's role.
	/// </summary>
	int SortByAttribute(Transform a, Transform b, int index)
	{
		return Sort(a, b, (x, y) => y.CreateAttribute(index).attributeLevel.CompareTo(x.CreateAttribute(index).attributeLevel));
	}

	/// <summary>
	/// Entries without a player go last whatever the direction.
	/// </summary>
	int Sort(Transform a, Transform b, System.Comparison<PlayerResult> compare)
	{
		PlayerResult x = GetPlayer(a);
		PlayerResult y = GetPlayer(b);
		if (x == null || y == null)
		{
			return (x == null).CompareTo(y == null);
		}

		int result = compare(x, y);
		if (result == 0)
		{
			result = string.Compare(x.lastName + " " + x.firstName, y.lastName + " " + y.firstName, System.StringComparison.OrdinalIgnoreCase);
		}
		return result * sortMultiplier;
	}

	static PlayerResult GetPlayer(Transform t)
	{
		PlayerSelectEntrySmall selectEntry = t.GetComponent<PlayerSelectEntrySmall>();
		if (selectEntry != null)
		{
			return selectEntry.Player;
		}
		PlayerSkillEntrySmall skillEntry = t.GetComponent<PlayerSkillEntrySmall>();
		return skillEntry != null ? skillEntry.Player : null;
	}

	int PositionKey(PlayerResult player)
	{
		const int groupSize = 1000;
		int index = fieldingLineup.IndexOf(player.id);
		if (index >= 0)
		{
			return index;
		}
		index = bench.IndexOf(player.id);
		if (index >= 0)
		{
			return groupSize + index;
		}
		bool isPitcher = playerRole == PlayerRole.Pitcher || player.role == PlayerRole.Pitcher;
		return 2 * groupSize + (isPitcher ? (int)player.specialization : (int)player.primaryPosition);
	}

	static int StreakKey(PlayerResult player)
	{
		switch (player.ActiveStreakState)
		{
			case PlayerStreakState.Hot:
				return 0;
			case PlayerStreakState.Cold:
				return 2;
			default:
				return 1;
		}
	}
}
