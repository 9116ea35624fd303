/*
 * Awake creates two bias bars from one prefab, one under each locator. The Init methods pass a
 * bias value plus away and home thresholds to one bar each, so they must run after Awake, because
 * both bar references are null before it.
 */
using UnityEngine;

public class ScoutingReportEntry : MonoBehaviour
{
    public GameObject biasBarPrefab;
    public GameObject battingBiasLocator;
    public GameObject pitchingBiasLocator;

    private BiasBar battingBar;
    private BiasBar pitchingBar;

    private void Awake()
    {
        var batting = NGUITools.AddChild(battingBiasLocator, biasBarPrefab);
        battingBar = batting.GetComponent<BiasBar>();

        var pitching = NGUITools.AddChild(pitchingBiasLocator, biasBarPrefab);
        pitchingBar = pitching.GetComponent<BiasBar>();
    }

    public void InitBattingBar(float biasValue, float awayThreshold, float homeThreshold)
    {
        battingBar.Init(biasValue, awayThreshold, homeThreshold);
    }

    public void InitPitchingBar(float biasValue, float awayThreshold, float homeThreshold)
    {
        pitchingBar.Init(biasValue, awayThreshold, homeThreshold);
    }
}
