/*
 * Deep link with no fields of its own beyond the inherited linkType.
 */
using Baseball.DAO.Results;

public class TeamManagementDeepLink : DeepLink
{
	#region Constructors

	public TeamManagementDeepLink ()
	{
	}

	#endregion
}
