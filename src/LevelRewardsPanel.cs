/*
 * Lists the level-up unlock table as one entry per level and scrolls to the player's level. Init
 * parses the table's string keys into numbers and sorts them, then fills the level label and
 * progress bar. It then creates entries in ascending level order and, one frame later, centers
 * near the current level. Entries are added before the coroutine's first yield, so allEntries is
 * filled by the time Init returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelRewardsPanel : BasePanel
{
	[Header("Prefabs")]
	public GameObject levelEntryPrefab;

	[Header("ScrollView")]
	public UIGrid levelGrid;
    public UICenterOnChild centerChild;

    [Header("PlayerLevelInfo")]
    public UILabel level;
    public UILabel levelProgressText;
    public UISlider levelProgressBar;

    [Header("Tweens")]
    public UIPlayTween playTween;

	private List<Int32> levelRewardsKeys = new List<int>();
	private List<LevelRewardsEntry> allEntries = new List<LevelRewardsEntry>();

	public static LevelRewardsPanel Create()
	{
		return PanelHelper.Create<LevelRewardsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public void Init()
	{
		SortDictionaryKeys();
        SetLevelAndProgress();

		StartCoroutine(CreateEntries());
	}

	private void SortDictionaryKeys()
	{
		var unlocks = ApplicationSession.Instance.settings.levelUpUnlocks;
		foreach (var key in unlocks.Keys)
		{
			levelRewardsKeys.Add(int.Parse(key));	
		}

		// Sorting as integers keeps "10" after "9", which string order would not. A non-numeric
		// key makes int.Parse throw.
		levelRewardsKeys.Sort();
	}

    void SetLevelAndProgress()
    {
        level.text = ApplicationSession.Instance.activeUser.team.level.ToString();
        levelProgressText.text = UserLogic.LevelProgressString;
        levelProgressBar.value = UserLogic.LevelProgressFraction;
    }

    IEnumerator CreateEntries()
	{
		foreach (var key in levelRewardsKeys)
		{
			GameObject newEntry = NGUITools.AddChild(levelGrid.gameObject, levelEntryPrefab);
			newEntry.name = string.Format("Level{0}", key);
			LevelRewardsEntry entry = newEntry.GetComponent<LevelRewardsEntry>();
			entry.Init(key, ApplicationSession.Instance.settings.levelUpUnlocks[key.ToString()]);	
			allEntries.Add(entry);
		}

        yield return null;

        CenterOnCurrentLevel();
	}

    void CenterOnCurrentLevel()
    {
        // This is an index into the sorted entry list, not a level number. Level 5 gives index 3,
        // the fourth entry, and level 1 gives −1, which is clamped to 0.
        Int32 centerIndex = ApplicationSession.Instance.activeUser.team.level - 2; // Create an offset to center 3 ticks down
        centerIndex = Mathf.Clamp(centerIndex, 0, allEntries.Count - 1);

        centerChild.CenterOn(allEntries[centerIndex].gameObject.transform);
    }

	public new ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		allEntries.ForEach(e => clickListener.Attach(e.gameObject));
		
		return clickListener;
	}
}
