/*
 * Player deep link that carries both a player and an ability id.
 */
using Baseball.DAO.Results;

public class SkillDeepLink : PlayerDeepLink
{
	#region Constructors

	public SkillDeepLink(Baseball.DAO.Results.PlayerResult player, PlayerAbilityId abilityId)
	{
		this.player = player;
		this.abilityId = abilityId;
	}

	#endregion

	#region Attributes

	public PlayerAbilityId abilityId;

	#endregion
}
