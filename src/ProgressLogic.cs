using System;
using Baseball.DAO.Results;

public class ProgressLogic
{
    #region Public Members

    /// <summary>
    /// This is used to announce an increase in the Player's progress.
    /// </summary>
    public static Action OnProgressUpdate = () => { };

    /// <summary>
    /// Get the current progress of the current goal as a percentage.
    /// </summary>
    public static float CurrentProgress
    {
        get
        {
            // Progress toward the final reward, which is assumed to be last in the list; 50
            // against a final value of 200 gives 0.25. An empty reward list throws.
            var goal = ApplicationSession.Instance.progressGoal;
            if (goal == null) return 0;

            int lastRewardValue = goal.rewards[goal.rewards.Count - 1].value;
            return (float)goal.value / (float)lastRewardValue;
        }
    }

    /// <summary>
    /// Query remaining value for progress.
    /// </summary>
    public static int RemainingToNextTier
    {
        get
        {
            var goal = ApplicationSession.Instance.progressGoal;
            var currentTier = CurrentTier;
            // With every tier passed there is no current tier, so 0 remains and HasCompletedGoals
            // becomes true.
            if (currentTier != null)
            {
                var currentValue = goal.value;
                return currentTier.value - currentValue;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Get the stat tracked by the current goal as text.
    /// </summary>
    public static string ProgressHeader
    {
        get
        {
            var goal = ApplicationSession.Instance.progressGoal;
            // Throws if no goal is loaded, since no null check is made.
            return goal.stat.ToString();
        }
    }

    /// <summary>
    /// Get the current tier progress formatted
    /// </summary>
    public static string ProgressString
    {
        get
        {
            var goal = ApplicationSession.Instance.progressGoal;
            var currentTier = CurrentTier;
            if (currentTier != null)
            {
                var currentValue = goal.value;
                return currentValue.ToString() + " / " + currentTier.value.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Get the previous tiers ProgressRewardDefResult.
    /// </summary>
    public static ProgressRewardDefResult PreviousTier
    {
        get
        {
            var goal = ApplicationSession.Instance.progressGoal;
            ProgressRewardDefResult previousTier = null;
            // Returns the tier just before the current one, or null when the first tier is
            // current; when all tiers are passed, the last tier.
            foreach (ProgressRewardDefResult def in goal.rewards)
            {
                if (def == CurrentTier) break;
                previousTier = def;
            }
            return previousTier;
        }
    }

    /// <summary>
    /// Current tier ProgressRewardDefResult.
    /// </summary>
    public static ProgressRewardDefResult CurrentTier
    {
        get
        {
            var goal = ApplicationSession.Instance.progressGoal;
            foreach (var def in goal.rewards)
            {
                // The first reward above the goal value is current; this depends on rewards being
                // in ascending order. Reaching a value exactly counts as passed.
                if (def.value > goal.value)
                {
                    return def;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Get the current tier progress as a percentage.
    /// </summary>
    public static float CurrentTierProgress
    {
        get
        {
            var goal = ApplicationSession.Instance.progressGoal;
            var currentTier = goal != null ? CurrentTier : null;
            if (goal == null || currentTier == null)
            {
                return 0.0f;
            }

            var currentTierUpperBound = currentTier.value;
            // The fraction is measured from zero, not from the previous tier; 150 against a 200
            // tier gives 0.75.
            return goal.value / (float)currentTierUpperBound;
        }
    }

    /// <summary>
    /// Checks whether the current goal's value has reached the value of the given tier.
    /// </summary>
    public static bool HasPassedTier(ProgressRewardDefResult def)
    {
        var goal = ApplicationSession.Instance.progressGoal;
        return goal.value >= def.value;
    }

    /// <summary>
    /// Query local progress to see if we have exceeded the end time of the current goal.
    /// </summary>
    /// <returns>true if goal should be queried for else; false otherwise.</returns>
    public static bool QueryNewProgress()
    {
        var currentGoal = ApplicationSession.Instance.progressGoal;
        if (currentGoal == null)
        {
            // No current goal tracked in local. Go get one.
            return true;
        }

        // Query the goal to see if we are allowed to query for new goal
        var now = DateTime.UtcNow;
        // Uses the goal's own now plus the delta, not the end set at init, so the check depends on
        // now having been filled in.
        return (now > currentGoal.now.AddMilliseconds(currentGoal.endsOnDelta));
    }

    /// <summary>
    /// Gets if the user has completed all goals.
    /// </summary>
    public static bool HasCompletedGoals
    {
        get { return RemainingToNextTier <= 0; }
    }

    /// <summary>
    /// Initialize the progress tracker to start tracking current progress. 
    /// </summary>
    /// <param name="progressGoal">Progress being tracked.</param>
    public static void InitNewProgress(ProgressGoalResult progressGoal)
    {
        if (progressGoal == null)
        {
            return;
        }

        // End is computed locally from the delta relative to the time of receipt.
        progressGoal.end = DateTime.UtcNow.AddMilliseconds(progressGoal.endsOnDelta);
        ApplicationSession.Instance.progressGoal = progressGoal;
        OnProgressUpdate();
    }

    #endregion
}
