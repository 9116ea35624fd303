/// <summary>
/// Card hands numbered 0 to 4, with None as zero and the default.
/// </summary>
public enum TrainingCardHand
{
	None,
	FiveOfAKind,
	FourOfAKind,
	FullHouse,
	Flush
}
