/*
 * Runs the PremiumPack steps as an FTE: open, then show each step, then close, each awaited in
 * turn.
 */
using UnityEngine;
using System.Collections;

public class PremiumPackFTEPanel : SteppedFTEPanel 
{
	public FTEStep[] PremiumPack;

	public static PremiumPackFTEPanel Create()
	{
		return PanelHelper.Create<PremiumPackFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}


	public IEnumerator ShowPackFTE()
	{
		yield return StartCoroutine(OpenFTE(true));
		yield return StartCoroutine(ShowFTESequence(PremiumPack));
		yield return StartCoroutine(CloseFTE(true));
	}

}
