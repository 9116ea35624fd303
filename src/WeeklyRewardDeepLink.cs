/*
 * Deep link with no fields of its own beyond the inherited linkType.
 */
using Baseball.DAO.Results;

public class WeeklyRewardDeepLink : DeepLink
{
	#region Constructors

	public WeeklyRewardDeepLink()
	{
	}

	#endregion
}
