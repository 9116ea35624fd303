/*
 * Builds one row of a level rewards list: the level number, a marker for the next level, a
 * completed marker, and one child under unlockGrid for each visible unlock.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class LevelRewardsEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject rewardPrefab;
    public GameObject unlockPrefab;

    [Header("GO References")]
    public GameObject bigTag;

    [Header("Labels")]
    public UILabel xpTarget;
    public UILabel xpTargetNeeded;
    public UILabel level;
    public UILabel levelCompleted;

    [Header("Scroll View")]
    public UIGrid unlockGrid;

    public void Init(int level, List<LevelUpUnlockResult> levelUpItems)
    {
        SetLevelAndXP(level);
        CreateItems(levelUpItems);
    }

    // adds correct level/xp/level complete to entry
    private void SetLevelAndXP(int currentLevel)
    {
        // Compared with the active team's level. At team level 7, row 8 shows the big tag, rows 7
        // and below show the completed marker, and row 9 shows neither.
        var isNextLevel = (currentLevel == ApplicationSession.Instance.activeUser.team.level + 1);
        bigTag.SetActive(isNextLevel);

		// Taken from the active user rather than from currentLevel, so every row shows the same
		// value.
		xpTarget.text = UserLogic.XpNeededToNextLevel().ToString();

        level.text = currentLevel.ToString();
        levelCompleted.gameObject.SetActive(currentLevel <= ApplicationSession.Instance.activeUser.team.level);
    }

    private void CreateItems(List<LevelUpUnlockResult> levelUpItems)
    {
        // Hidden unlocks add nothing. Item unlocks become an ItemEntry built from an ItemResult,
        // and every other unlock type becomes a plain unlock entry showing its display name. The
        // grid is not repositioned here.
        foreach (var unlock in levelUpItems)
        {
            if (unlock.hidden)
                continue; // skip if level up item is hidden

            if (unlock.unlockType == LevelUpUnlockType.Item)
                CreateFromResult(unlock);

            else
                CreateFromUnlock(unlock);
        }
    }

    private void CreateFromResult(LevelUpUnlockResult result)
    {
        var itemResult    = ItemResult.CreateFromLevelUpUnlock(result);
        var gameObject    = NGUITools.AddChild(unlockGrid.gameObject, rewardPrefab);
        var levelUpScript = gameObject.GetComponent<ItemEntry>();
        levelUpScript.Init(itemResult, ItemEntry.TooltipLocation.Top);
    }

    private void CreateFromUnlock(LevelUpUnlockResult result)
    {
        var gameObject    = NGUITools.AddChild(unlockGrid.gameObject, unlockPrefab);
        var levelUpScript = gameObject.GetComponent<UnlockRewardEntry>();
        levelUpScript.Init(result.displayName);
    }
}
