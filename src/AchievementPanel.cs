/*
 * Achievement list panel: Init instantiates one AchievementEntry per achievement under the grid
 * and installs a custom sort. The three toggles filter entries by category, and a collect result
 * is routed to the matching entry, after which the grid is repositioned. Entries live in
 * allEntries, which both the click listener and the filters read. CreateClicklistener therefore
 * attaches collect buttons only for entries that already exist, so it must follow Init.
 */
using Baseball.DAO.Results;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementPanel : BasePanel
{
    [Header("Prefabs")]
    public GameObject achievementEntry;

    [Header("Toggles")]
    public UIToggle generalToggle;
    public UIToggle gameToggle;
    public UIToggle leagueToggle;

    [Header("Scroll View")]
    public UIScrollView scrollView;
    public UIGrid grid;

    /// <summary>
    /// Holds every entry created by Init, in creation order; the filters deactivate entries rather
    /// than remove them.
    /// </summary>
    private List<AchievementEntry> allEntries = new List<AchievementEntry>();
    
    public static AchievementPanel Create()
    {
        return PanelHelper.Create<AchievementPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClicklistener()
    {
        var click = new ClickListener();
        click.Attach(generalToggle);
        click.Attach(gameToggle);
        click.Attach(leagueToggle);

        foreach (var entry in allEntries)
            click.Attach(entry.collectButton.button);

        return click;
    }

    public void Init()
    {
        CreateEntries(AchievementLogic.AllAchievements);
        grid.onCustomSort = SortGrid;
    }

    /// <summary>
    /// Starts a collect coroutine for each entry whose achievement id matches the result; nothing
    /// happens when none match.
    /// </summary>
    public void CollectAchievement(CollectAchievementRewardResult result)
    {
        for (int i = 0; i < allEntries.Count; i++)
        {
            var entry = allEntries[i];
            if (entry.AchievementProgress.achievementId != result.achievementId)
                continue;

            StartCoroutine(CollectEntry(entry, result));
        }
    }
    
    public void ShowGeneralAchievements()
    {
        HideEntriesOtherThan(AchievementCategory.General);
    }

    public void ShowGameAchievements()
    {
        HideEntriesOtherThan(AchievementCategory.Gameplay);
    }

    public void ShowLeagueAchievements()
    {
        HideEntriesOtherThan(AchievementCategory.Leagues);
    }

    private void HideEntriesOtherThan(AchievementCategory type)
    {
        foreach (var entry in allEntries)
        {
            entry.gameObject.SetActive(entry.Achievement.category == type);
        }

        // The scroll view and the grid are handed to OneTick coroutines after the active flags
        // have changed.
        StartCoroutine(OneTick(scrollView, Vector2.zero, false));
        StartCoroutine(OneTick(grid));
    }
    
    private IEnumerator CollectEntry(AchievementEntry entry, CollectAchievementRewardResult result)
    {
        // Waits for the entry's own collect coroutine before repositioning, so the grid sorts by
        // the entry's updated status.
        yield return StartCoroutine(entry.Collect(result));
        grid.Reposition();
    }

    private void CreateEntries(List<AchievementProgressResult> achievements)
    {
        for (int i = 0; i < achievements.Count; i++)
        {
            var achievementGO = NGUITools.AddChild(grid.gameObject, achievementEntry);
            var entry = achievementGO.GetComponent<AchievementEntry>();
            entry.Init(achievements[i]);
            allEntries.Add(entry);
        }
    }
    
    /// <summary>
    /// Sorts in descending CollectStatusValue order: ready to collect (3) first, then in progress
    /// (2), then completed (1). For example, a completed entry compared with a ready one gives 1
    /// &lt; 3 and returns 1, so the completed entry goes later. Transforms without an
    /// AchievementEntry return -1.
    /// </summary>
    private int SortGrid(Transform a, Transform b)
    {
        var firstEntry = a.GetComponent<AchievementEntry>();
        var secondEntry = b.GetComponent<AchievementEntry>();

        if (firstEntry == null || secondEntry == null)
            return -1;

        var first = CollectStatusValue(firstEntry);
        var second = CollectStatusValue(secondEntry);

        if (first > second) return -1;
        if (first < second) return 1;

        return 0;
    }

    /// <summary>
    /// Completion is checked first, so an achievement that reports both completed and ready counts
    /// as completed.
    /// </summary>
    private int CollectStatusValue(AchievementEntry entry)
    {
        if (AchievementLogic.IsAchievementCompleted(entry.AchievementProgress))
            return 1;

        if (AchievementLogic.IsAchievementReadyToCollect(entry.AchievementProgress))
            return 3;

        return 2;
    }
}
