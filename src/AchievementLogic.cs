/*
 * Keeps the session's achievement progress list in step with server results and answers status
 * questions about it. Progress results are merged into
 * ApplicationSession.Instance.achievementsProgress by achievement id, and collect results update
 * the matching entry in place after the balance is applied. Status checks compare an entry's
 * claimed and achieved levels with each other and with the level count of its definition in the
 * session settings. A story progress flag records whether the achievements first-time experience
 * has been done.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;

public class AchievementLogic
{
    public AchievementLogic()
    {
    }

    public static List<AchievementProgressResult> AllAchievements
    {
        get
        {
            return ApplicationSession.Instance.achievementsProgress;
        }
    }

    /// <summary>
    /// Returns the first definition in the session settings whose id equals the given id, or logs
    /// an error and returns null when none matches.
    /// </summary>
    public static AchievementResult AchievementForId(string id)
    {
        AchievementResult achievementResult = ApplicationSession.Instance.settings.achievements.Find((AchievementResult ac) => ac.id == id);
        if (achievementResult == null)
        {
            UnityEngine.Debug.LogError("No AchievementResult found with id " + id);
        }

        return achievementResult;
    }

    /// <summary>
    /// Balance is applied first, then the cached progress entry for the collected achievement is
    /// overwritten with the levels and progress from the result.
    /// </summary>
    public static void HandleCollectedAchievement(CollectAchievementRewardResult result)
    {
        UserLogic.BalanceUpdate(result.balanceResult);
        UpdateResultAchievement(result);
    }

    public static void HandleAchievementProgress(GetAchievementsProgressResult result)
    {
        for (int i = 0; i < result.achievements.Count; i++)
        {
            // Merges by achievementId: an entry already in the list is replaced by the incoming
            // one, an unknown id is appended, and entries missing from the result are kept
            // unchanged.
            int resultIndex = Achievements.FindIndex((AchievementProgressResult ar) => ar.achievementId == result.achievements[i].achievementId);
            if (resultIndex < 0)
            {
                Achievements.Add(result.achievements[i]);
            }
            else
            {
                Achievements[resultIndex] = result.achievements[i];
            }
        }
    }

    public static void RecordAchievementFTE()
    {
        StoryProgressHelper.SetInt(StoryProgressKeys.achievementsFTE, 1);
    }

    public static bool HasUncollectedAchievements
    {
        get
        {
            for (int i = 0; i < Achievements.Count; i++)
            {
                if (IsAchievementReadyToCollect(Achievements[i]))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public static bool ShowAchievementsFTE
    {
        get
        {
            // True only when hidden menus are unlocked, something is waiting to be collected and
            // the flag written by RecordAchievementFTE is not yet set.
            return ApplicationLogic.ShowHiddenMenus && HasUncollectedAchievements && !HasCompletedFTE;
        }
    }

    public static bool IsAchievementReadyToCollect(AchievementProgressResult achievement)
    {
        // A level is collectable once achieved but not claimed; for example claimed 1 and achieved
        // 3 gives true, while claimed 3 and achieved 3 gives false.
        return achievement.levelClaimed < achievement.levelAchieved;
    }

    public static bool IsAchievementCompleted(AchievementProgressResult achievement)
    {
        // Completed means nothing left to collect and every defined level claimed, so with a
        // 3-level definition, claimed 3 and achieved 3 counts as completed.
        return !IsAchievementReadyToCollect(achievement) && IsAchievementHighestLevel(achievement);
    }

    public static bool IsAchievementHighestLevel(AchievementProgressResult achievement)
    {
        AchievementResult achievementResult = AchievementForId(achievement.achievementId);

        return achievement.levelClaimed >= achievementResult.levels.Count;
    }

    public static string GetAchievementIconUrl(string iconName)
    {
        // Builds a path under the Achievements folder, so "trophy" becomes
        // "Achievements/trophy.unity3d".
        return string.Format("{0}/{1}.unity3d", AchievementIcons, iconName);
    }

    // HELPERS

    private static void UpdateResultAchievement(CollectAchievementRewardResult collectResult)
    {
        for (int i = 0; i < Achievements.Count; i++)
        {
            AchievementProgressResult achievement = Achievements[i];
            // Only the first entry with the collected id is updated, in place; if no entry
            // matches, the list is left unchanged and nothing is added.
            if (achievement.achievementId == collectResult.achievementId)
            {
                UpdateAchievementProgress(achievement, collectResult);
                break;
            }
        }
    }

    private static void UpdateAchievementProgress(AchievementProgressResult achievement, CollectAchievementRewardResult collectResult)
    {
        achievement.levelClaimed = collectResult.levelClaimed;
        achievement.levelAchieved = collectResult.levelAchieved;
        achievement.progress = collectResult.progress;
    }

    // CONSTANTS

    private const string AchievementIcons = "Achievements";

    // PROPERTIES

    private static bool HasCompletedFTE
    {
        get
        {
            return StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.achievementsFTE, 1);
        }
    }

    private static List<AchievementProgressResult> Achievements
    {
        get
        {
            return ApplicationSession.Instance.achievementsProgress;
        }
    }
}
