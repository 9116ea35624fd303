/// <summary>
/// Int values for bools kept in PlayerPrefs.
/// </summary>
public enum BoolOptions
{
	False = 0,
	True = 1,
}
