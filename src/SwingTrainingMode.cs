/// <summary>
/// Two modes: FTE is 0 and the default, and OptionsMenu is 1.
/// </summary>
public enum SwingTrainingMode
{
	FTE,
	OptionsMenu
}
