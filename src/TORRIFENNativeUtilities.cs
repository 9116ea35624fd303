/// <summary>
/// Sound state and clipboard that a native plugin provides on phones.
/// </summary>
public static class TORRIFENNativeUtilities
{
	/// <summary>
	/// Holds the text last copied by the app.
	/// </summary>
	public static string Clipboard { get; private set; }

	public static float DeviceVolume
	{
		get { return 1f; }
	}

	public static bool IsSoundAvailable
	{
		get { return true; }
	}

	public static void SetClipboard(string text)
	{
		Clipboard = text;
	}
}
