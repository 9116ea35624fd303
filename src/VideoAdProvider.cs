/// <summary>
/// Video ad providers numbered 0 to 2, where None (0) is the default.
/// </summary>
public enum VideoAdProvider
{
	None,
	Chartboost,
	AdColony
}
