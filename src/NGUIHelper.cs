/*
 * Computes a horizontal local position that places one widget beside another. The UIWidget
 * overload forwards its GameObject to the main overload, which returns the new position without
 * moving anything.
 */
using UnityEngine;

public static class NGUIHelper
{
	#region Position Widget Relative to Another Widget Horizontally

	public enum RelativePosition
	{
		Left,
		Right,
		Top,
		Bottom,
		Center
	}

	/// <summary>
	/// Position a posWidget relative a refWidget horizontally.
	/// </summary>
	public static Vector3 PositionWidgetRelativeToWidgetHorizontal(UIWidget refWidget, UIWidget posWidget, float padding = 0f, RelativePosition position = RelativePosition.Right)
	{
		return PositionWidgetRelativeToWidgetHorizontal(refWidget, posWidget.gameObject, padding, position);
	}

	/// <summary>
	/// Position a posWidget relative a refWidget horizontally.
	/// </summary>
	public static Vector3 PositionWidgetRelativeToWidgetHorizontal(UIWidget refWidget, GameObject posWidget, float padding = 0f, RelativePosition position = RelativePosition.Right)
	{
		Vector3 returnPosition = posWidget.transform.localPosition;

		// Right sets x to the reference x plus its scaled width plus padding, and Left mirrors
		// this. Top, Bottom and Center keep the original position. With ref x 100, width 50, scale
		// 1 and padding 10, Right gives 160 and Left gives 40.
		if(position == RelativePosition.Right)
			returnPosition.x = (refWidget.transform.localPosition.x + (refWidget.width * refWidget.transform.localScale.x)) + padding;
		else if(position == RelativePosition.Left)
			returnPosition.x = (refWidget.transform.localPosition.x + (-refWidget.width * refWidget.transform.localScale.x)) - padding;

		return returnPosition;
	}
	#endregion
}
