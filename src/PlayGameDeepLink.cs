/// <summary>
/// Base game deep link holding the opponent and the deep link to follow afterwards.
/// </summary>
public class PlayGameDeepLink : DeepLink
{
	#region Constructors

	public PlayGameDeepLink()
	{
	}

	#endregion

	#region Public members

	public Baseball.DAO.Results.OpponentResult opponent;
	public DeepLink ReturnDeepLink {get; set;}

	#endregion
}
