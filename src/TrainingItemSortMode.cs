/// <summary>
/// Sort keys numbered 0 to 3, where None (0) is the default value.
/// </summary>
public enum TrainingItemSortMode
{
	None,
	Price,
	Points,
	Duration
}
