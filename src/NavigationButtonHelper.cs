/*
 * Reports an Escape-key release once per frame, because BackButtonPressed marks the frame so that
 * later checks in that frame return false.
 */
using UnityEngine;

public class NavigationButtonHelper
{
	private static int lastBackButtonHandledFrame = 0;

	public static bool IsBackButtonPressed
	{
		get
		{
			return Input.GetKeyUp(KeyCode.Escape) && Time.frameCount != lastBackButtonHandledFrame;
		}
	}

	public static void BackButtonPressed()
	{
		lastBackButtonHandledFrame = Time.frameCount;
	}
}
