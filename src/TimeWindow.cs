/// <summary>
/// Daily is 1 and Weekly is 2, so the default zero has no name.
/// </summary>
public enum TimeWindow
{
	Daily = 1,
	Weekly
}
