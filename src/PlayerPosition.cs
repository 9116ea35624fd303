/// <summary>
/// Fielding positions. Pitcher to RightField are numbered 1 to 9 in scoring order, so
/// (int)position - 1 is the index into a fielding lineup.
/// </summary>
public enum PlayerPosition
{
	None = 0,
	Pitcher = 1,
	Catcher = 2,
	FirstBase = 3,
	SecondBase = 4,
	ThirdBase = 5,
	ShortStop = 6,
	LeftField = 7,
	CenterField = 8,
	RightField = 9,
	Bench = 10,
	Unknown = 11,
}
