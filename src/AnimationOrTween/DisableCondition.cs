/*
 * Signed like Direction: DisableAfterReverse is -1, DoNotDisable 0, DisableAfterForward 1.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
