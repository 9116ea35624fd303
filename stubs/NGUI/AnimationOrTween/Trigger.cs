// Stand-in for NGUI's AnimationOrTween.Trigger: the UI events that can start a UIPlayTween.
namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
		OnActivate
	}
}
