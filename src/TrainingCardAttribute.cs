/// <summary>
/// Attributes numbered 0 to 8: None is zero, BattingAll is 7 and PitchingAll is 8.
/// </summary>
public enum TrainingCardAttribute
{
	None,
	BattingVision,
	BattingPower,
	BattingLuck,
	PitchingFocus,
	PitchingSpeed,
	PitchingMojo,
	BattingAll,
	PitchingAll
}
