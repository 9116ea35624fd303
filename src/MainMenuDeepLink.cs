/*
 * Deep link with no fields of its own beyond the inherited linkType.
 */
using Baseball.DAO.Results;

public class MainMenuDeepLink : DeepLink
{
	#region Constructors

	public MainMenuDeepLink ()
	{
	}

	#endregion
}
