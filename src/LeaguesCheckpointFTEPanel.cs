/*
 * Shows the leagues checkpoint FTE: opens the overlay, runs the CheckpointFTE steps in order, then
 * closes the overlay, and each stage is awaited before the next starts through the SteppedFTEPanel
 * coroutines.
 */
using System.Collections;

public class LeaguesCheckpointFTEPanel : SteppedFTEPanel
{
    [UnityEngine.Header("FTE Sections")]
    public FTEStep[] CheckpointFTE;

    [UnityEngine.Header("Tweens")]
    public UIPlayTween playTween;

    public static LeaguesCheckpointFTEPanel Create()
    {
        return PanelHelper.Create<LeaguesCheckpointFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public IEnumerator ShowLeaguesCheckpointFTE()
    {
        yield return StartCoroutine(ShowFTE(CheckpointFTE));
    }

    /// <summary>
    /// The caller's coroutine finishes only after the close completes.
    /// </summary>
    private IEnumerator ShowFTE(FTEStep[] fte)
    {
        yield return StartCoroutine(OpenFTE(showOverlay: true));
        yield return StartCoroutine(ShowFTESequence(fte));
        yield return StartCoroutine(CloseFTE(showOverlay: true));
    }
}
