/*
 * Binds a player and one ability to a row of small skill icons. Init stores both, then looks up
 * the ability's color for the button's pressed state before filling the icons, because each icon
 * is handed that same color.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class SkillSelector : MonoBehaviour
{
	public PlayerResult Player;
	public List<SkillIconEntrySmall> skills;
	public PlayerAbilityId abilityId;
	public UIButton button;

	private Color skillColor = Color.white;
	
	public void Init(PlayerResult player, PlayerAbilityId abilityId)
	{	
		this.Player = player;
		this.abilityId = abilityId;
		
		this.SetButtonColor();
		this.PopulateSkills();
	}

	private void SetButtonColor()
	{	
		skillColor = GameColors.Instance.GetColorForBuffType(this.abilityId);
		button.pressed = skillColor;
	}

	private void PopulateSkills()
	{
		var mileStones = SkillsLogic.PlayerMileStonesForPlayer(Player, this.abilityId);
		// Fills at most four icons and stops early if fewer are assigned. mileStones must hold at
		// least as many items as icons filled.
		for (int i = 0; i < 4; ++i)
		{
			if (i >= skills.Count) break;
			skills[i].Init(Player, abilityId, mileStones[i], skillColor);
		}
	}
}
