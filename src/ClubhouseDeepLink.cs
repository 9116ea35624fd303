/*
 * Deep link with no fields of its own beyond the inherited linkType.
 */
using Baseball.DAO.Results;

public class ClubhouseDeepLink : DeepLink
{
	#region Constructors

	public ClubhouseDeepLink()
	{
	}

	#endregion
}
