/*
 * Deep link into the store on a category; Packs is used when none is passed.
 */
using Baseball.DAO.Results;

public class StoreDeepLink : DeepLink
{
	#region Constructors

	public StoreDeepLink()
	{
		category = StoreCategory.Packs;
	}

	public StoreDeepLink(StoreCategory category)
	{
		this.category = category;
	}

	#endregion

	#region Public members

	public StoreCategory category;

	#endregion
}
