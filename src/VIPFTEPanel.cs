/*
 * Plays one of two first-time-experience step sequences set in the inspector, one for new and one
 * for grandfathered VIP users, through the base class's open, step and close coroutines. The panel
 * fade is separate: EndFTE plays its tween group only when a caller runs it.
 */
using System.Collections;
using UnityEngine;

public class VIPFTEPanel : SteppedFTEPanel
{
	// FTE Sections
	[Header("FTE Sections")]
	public SteppedFTEPanel.FTEStep[] NewVIP;
	public SteppedFTEPanel.FTEStep[] GrandfatheredVIP;

	// Tweens
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int panelFadeTweenGroup = 1000;

	public static VIPFTEPanel Create()
	{
		return PanelHelper.Create<VIPFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public IEnumerator ShowNewVIPFTE()
	{
		yield return StartCoroutine(ShowFTE(NewVIP));
	}

	public IEnumerator ShowGrandfatheredFTE()
	{
		yield return StartCoroutine(ShowFTE(GrandfatheredVIP));
	}

	public IEnumerator EndFTE()
	{	
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, panelFadeTweenGroup, AnimationOrTween.Direction.Forward));
	}

	/// <summary>
	/// Each stage is awaited in turn, so CloseFTE starts only after the last step of the sequence
	/// has completed.
	/// </summary>
	private IEnumerator ShowFTE(FTEStep[] fte)
	{
		yield return StartCoroutine(OpenFTE(true));
		yield return StartCoroutine(ShowFTESequence(fte));
		yield return StartCoroutine(CloseFTE(true));
	}
}
