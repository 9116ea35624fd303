/*
 * Player deep link whose constructor clears the inherited player field.
 */
using Baseball.DAO.Results;

public class CombineDeepLink : PlayerDeepLink
{
	#region Constructors

	public CombineDeepLink()
	{
		player = null;
	}

	#endregion
}
