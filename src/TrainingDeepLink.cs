/*
 * Player deep link whose constructor clears the inherited player field.
 */
using Baseball.DAO.Results;

public class TrainingDeepLink : PlayerDeepLink
{
	#region Constructors

	public TrainingDeepLink()
	{
		player = null;
	}

	#endregion
}
