/*
 * Runs the friend actions tutorial in three stages: it opens the panel, plays the intro steps in
 * order, and then closes it. Each stage is awaited as a coroutine before the next one starts.
 */
using System.Collections;
using UnityEngine;

public class FriendActionsFTEPanel : SteppedFTEPanel
{
	[Header("FTE Sections")]
	public FTEStep[] introSection;

	public static FriendActionsFTEPanel Create()
	{
		return PanelHelper.Create<FriendActionsFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public IEnumerator ShowFTE()
	{
		yield return StartCoroutine(OpenFTE(false));
		yield return StartCoroutine(ShowFTESequence(introSection));
		yield return StartCoroutine(CloseFTE(false));
	}
}
