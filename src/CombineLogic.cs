/*
 * Computes the chance that combining source players into a target succeeds, using tunable curves
 * held in ApplicationSession. Each source's value is its rank curve value plus its training-points
 * curve value. The values are summed, then scaled by a target multiplier (from the target's rank
 * and training points) and by a multiplier for the number of sources. The result is evaluated on
 * the target rank's chance curve. GetUpgradeReadyLevel buckets the same target multiplier into
 * four readiness levels.
 */
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;

public static class CombineLogic
{
    public static IntCurve CombineValueRankValues => ApplicationSession.Instance.CombineValueRankValues;
    public static int GetCombineValueRankValue(PlayerRank rank) { return CombineValueRankValues.Evaluate((int)rank); }

    public static IntCurve CombineValueTrainingValues => ApplicationSession.Instance.CombineValueTrainingValues;
    public static int GetCombineValueTrainingValue(int trainingPoints) { return CombineValueTrainingValues.Evaluate(trainingPoints); }
    /// <summary>
    /// Totals the player's training points through TrainingLogic, then evaluates the training curve
    /// on that total.
    /// </summary>
    public static int GetCombineValueTrainingValue(PlayerResult p) { int trainingPoints = TrainingLogic.GetTrainingPointsTotal(p); return GetCombineValueTrainingValue(trainingPoints); }

    public static int GetPlayerCombineValue(PlayerResult p)
    {
        int rankValue = GetCombineValueRankValue(p.rank);
        int trainingValue = GetCombineValueTrainingValue(p);

        return rankValue + trainingValue;
    }

    public static FloatCurve NumberOfSourcesMultiplierValues => ApplicationSession.Instance.CombineNumberOfSourcesMultiplier;
    public static float GetNumberOfSourcesMultiplier(int numSources) { return NumberOfSourcesMultiplierValues.Evaluate(numSources); }

    public static Dictionary<PlayerRank, FloatCurve> TargetMultipliers => ApplicationSession.Instance.CombineTargetMultipliers;
    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if the rank has no curve;
    /// GetCombineChance below behaves the same way.
    /// </summary>
    public static float GetTargetMultiplier(PlayerRank rank, int trainingPoints) { return TargetMultipliers[rank].Evaluate(trainingPoints); }
    
    public static Dictionary<PlayerRank, FloatCurve> CombineChances => ApplicationSession.Instance.CombineChances;
    public static float GetCombineChance(PlayerRank rank, float combineValue) { return CombineChances[rank].Evaluate(combineValue); }

    public static float GetCombineChance(PlayerResult target, List<PlayerResult> source)
    {
        int targetTrainingPoints = TrainingLogic.GetTrainingPointsTotal(target);

        List<int> playerValues = source.Select(s => GetPlayerCombineValue(s)).ToList();
        // An empty source list gives a total of 0, so the combine value is 0 whatever the
        // multipliers are.
        int totalValue = playerValues.Count == 0 ? 0 : playerValues.Sum();

        float targetMultiplier = GetTargetMultiplier(target.rank, targetTrainingPoints);
        float numberOfSourcesMultiplier = GetNumberOfSourcesMultiplier(source.Count);
        // For example, a target multiplier of 0.5, a sources multiplier of 1.2 and a total of 100
        // give 60, which is then evaluated on the rank's chance curve.
        float combineValue = targetMultiplier * numberOfSourcesMultiplier * totalValue;

        float combineChance = GetCombineChance(target.rank, combineValue);

        return combineChance;
    }

    public enum UpgradeReadyLevel { Level1, Level2, Level3, Level4 }
    const float UpgradeThresholdLevel1 = 0.25f;
    const float UpgradeThresholdLevel2 = 0.55f;
    const float UpgradeThresholdLevel3 = 1f;    
    public static UpgradeReadyLevel GetUpgradeReadyLevel(PlayerResult target)
    {
        int targetTrainingPoints = TrainingLogic.GetTrainingPointsTotal(target);

        float targetMultiplier = GetTargetMultiplier(target.rank, targetTrainingPoints);

        // The checks use strict less-than, so 0.3 gives Level2 and exactly 1.0 gives Level4.
        if (targetMultiplier < UpgradeThresholdLevel1) { return UpgradeReadyLevel.Level1; }
        if (targetMultiplier < UpgradeThresholdLevel2) { return UpgradeReadyLevel.Level2; }
        if (targetMultiplier < UpgradeThresholdLevel3) { return UpgradeReadyLevel.Level3; }

        return UpgradeReadyLevel.Level4;
    }
}
