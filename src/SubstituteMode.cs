/// <summary>
/// Substitution modes numbered 0 to 2, with None as zero and the default.
/// </summary>
public enum SubstituteMode
{
	None,
	Battter,
	Pitcher
}
