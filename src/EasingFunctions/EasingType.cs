/*
 * Easing curves numbered 0 to 6, from Step and Linear up through Quintic.
 */
namespace EasingFunctions
{
	public enum EasingType
	{
		Step,
		Linear,
		Sine,
		Quadratic,
		Cubic,
		Quartic,
		Quintic
	}
}
