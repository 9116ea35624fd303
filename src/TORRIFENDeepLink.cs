/// <summary>
/// The link the app was started with; the platform launcher sets it before start-up.
/// </summary>
public static class TORRIFENDeepLink
{
	/// <summary>
	/// Null when the app was started without a link.
	/// </summary>
	public static string startDeepLink;

	public static string AppStartDeepLink()
	{
		return startDeepLink;
	}
}
