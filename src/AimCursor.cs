/*
 * Sizes the aim cursor's rings and plays hit-feedback tweens. SetRadius takes radii and sets each
 * sprite's width and height to twice that value; the two hit methods play their configured tween
 * group forward.
 */
using UnityEngine;

public class AimCursor : MonoBehaviour
{
	public UISprite innerSprite;
	public UISprite outerSprite;
	public UISprite innerBorderSprite;

	public UIPlayTween playTween;
	public int outsideHitTweenGroup;
	public int insideHitTweenGroup = 1;

	public void SetRadius(int innerRadius, int outerRadius)
	{
		innerSprite.SetDimensions(innerRadius * 2, innerRadius * 2);
		outerSprite.SetDimensions(outerRadius * 2, outerRadius * 2);
		innerBorderSprite.SetDimensions(innerRadius * 2, innerRadius * 2);
	}

	public void ShowOutsideHit()
	{
		PlayTweenHelper.PlayTweenGroup(playTween, outsideHitTweenGroup, AnimationOrTween.Direction.Forward);
	}

	public void ShowInsideHit()
	{
		PlayTweenHelper.PlayTweenGroup(playTween, insideHitTweenGroup, AnimationOrTween.Direction.Forward);
	}
}
