/// <summary>
/// Android package information that a native plugin provides on phones.
/// </summary>
public static class TORRIFENAndroidUtilities
{
	public static string FullVersion
	{
		get { return TORRIFENUtilities.GetShortVersionString(); }
	}
}
