/*
 * Shows a player's position label, using a dual layout with primary and backup position for MLB
 * players who have a backup, and a single label otherwise. The lineup methods instead show the
 * position of the player's lineup slot and tint it. The tint uses one tween group when the player
 * belongs in that position and another when they do not. Tinting always switches to the single
 * layout.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerPositionIndicator : MonoBehaviour
{
	[Header("SinglePosition")]
	public GameObject singlePositionSection;
	public UILabel primaryPosition;
	
	[Header("DualPosition")]
	public GameObject dualPositionSection;
	public UILabel primaryPositionOnDual;
	public UILabel secondaryPositionOnDual;
	
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int atPositionTintTweenGroup = 130;
	public int outOfPositionTintTweenGroup = 131;
	
	public void Init(PlayerBase player)
	{
		bool isDualPositionPlayer = IsDualPositionPlayer(player);
		singlePositionSection.SetActive(!isDualPositionPlayer);
		dualPositionSection.SetActive(isDualPositionPlayer);
		
		if (isDualPositionPlayer)
		{
			SetDualPosition(player);
		}
		else
		{
			SetSinglePosition(player);
		}
	}
	
	/// <summary>
	/// Single layout with the label text "IA" in place of a position.
	/// </summary>
	public void SetInActiveInLineup()
	{
		SetSingleOnly();
		primaryPosition.text = "IA";
	}
	
	/// <summary>
	/// Re-runs Init so the player's own position text shows, then tints against activePosition.
	/// </summary>
	public void TintOutOfPosition(PlayerBase player, PlayerPosition activePosition)
	{
		Init(player);		
		Tint(player, activePosition);
	}
	
	/// <summary>
	/// Shows the position of the player's lineup slot rather than the player's own position, then
	/// tints it.
	/// </summary>
	public void TintOutOfPositionInLineup(PlayerBase player)
	{
		int lineupIndex = LineupLogic.GetIndexOfPlayerInLineup(player);
		TintPosition(player, lineupIndex);
	}
	
	/// <summary>
	/// Same as the overload above, but the lineup index lookup also takes gameData.
	/// </summary>
	public void TintOutOfPositionInLineup(PlayerBase player, GameData gameData)
	{
		int lineupIndex = LineupLogic.GetIndexOfPlayerInLineup(player, gameData);
		TintPosition(player, lineupIndex);
	}
	
	private void TintPosition(PlayerBase player, int lineupIndex)
	{
		SetSingleOnly();

		PlayerPosition position = LineupLogic.LineupIndexToPosition(lineupIndex);
		primaryPosition.text = LineupLogic.LineupIndexToPositionString(lineupIndex, PlayerSpecialization.None);
		
		Tint(player, position);		
	}
	
	private void Tint(PlayerBase player, PlayerPosition activePosition)
	{
		// The at-position group plays when the player fits the slot, otherwise the out-of-position
		// group, always forward.
		int tweenGroup = IsInActivePosition(player, activePosition) ? atPositionTintTweenGroup : outOfPositionTintTweenGroup;
		PlayTweenHelper.PlayTweenGroup(playTween, tweenGroup, AnimationOrTween.Direction.Forward);
	}
	
	private void SetSingleOnly()
	{
		dualPositionSection.SetActive(false);
		singlePositionSection.SetActive(true);
	}
	
	private void SetSinglePosition(PlayerBase player)
	{
		SetPosition(primaryPosition, player.primaryPosition, player.specialization);
	}
	
	private void SetDualPosition(PlayerBase player)
	{
		SetPosition(primaryPositionOnDual, player.primaryPosition, player.specialization);
		SetPosition(secondaryPositionOnDual, player.backupPosition, player.specialization);
	}
	
	private void SetPosition(UILabel label, PlayerPosition position, PlayerSpecialization specialization)
	{
		label.text = EnumConverter.PlayerPositionToString(position, specialization);
	}
	
	/// <summary>
	/// Only MLB players with a backup position get the dual layout.
	/// </summary>
	private bool IsDualPositionPlayer(PlayerBase player)
	{
		return player.playerType == PlayerType.MLB && player.backupPosition != PlayerPosition.None;
	}
	
	/// <summary>
	/// The bench counts as in position for every player; otherwise the primary or the backup
	/// position must match.
	/// </summary>
	private bool IsInActivePosition(PlayerBase player, PlayerPosition activePosition)
	{
		if (activePosition == PlayerPosition.Bench)
		{
			return true;
		}
	
		return player.primaryPosition == activePosition || player.backupPosition == activePosition;
	}
}
