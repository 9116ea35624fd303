/*
 * Renders one VIP level row: its level labels, one perk entry per perk, a progress bar and one of
 * three state sections. Init stores the level, builds the labels and perks, then calls Refresh.
 * Refresh can be called again on its own to recompute state against VIPLogic's current level
 * without recreating perks. Levels at or below the current level are unlocked, the next level is
 * in progress, and anything beyond is locked. Example: with current level 3, levels 1–3 show as
 * unlocked, level 4 shows points left, and levels 5 and above are locked.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class VIPLevelEntry : MonoBehaviour
{
    [Header("Labels")]
    public GameObject perkEntryPrefab;
    [Header("Labels")]
    public UILabel vipLevel;
    public UILabel vipLevelLocked;
    public UILabel vipLevelProgress;
    public UILabel vipMember;

    [Header("Progress")]
    public GameObject inProgressSection;
    public GameObject unlockedSection;
    public GameObject lockedSection;
    public UILabel progress;

    [Header("Grid")]
    public UIGrid perkGrid;

    [Header("Vip Member")] 
    public GameObject vipMemberIndicator;

    [Header("Emitters")]
    public GameObject emitterParent;

    [Header("Progress")]
    public UIProgressBar progressBar;

    [Header("PlayTween")]
    public UIPlayTween playTween;
    public int perkFadeTweenGroup = 1;

    public VIPLevelResult Level { get; private set; }

    public void Init(VIPLevelResult result)
    {
        Level = result;
        SetLevel();
        SetPerks();
        Refresh();
    }

    public void Refresh()
    {
        SetProgressState();
        SetProgressBar();
    }

    public void ShowEmitters()
    {
        emitterParent.SetActive(true);
    }

    public void HideEmitters()
    {
        emitterParent.SetActive(false);
    }

    private void SetLevel()
    {
        var label = vipLevel;
        var labelText = string.Format("VIP {0}", Level.level);
        vipLevelLocked.text = vipLevelProgress.text = label.text = labelText;

        vipMember.text = string.Format("VIP {0} MEMBER", Level.level);
    }

    /// <summary>
    /// Each call adds a new child under the grid for every perk. Perks are shown faded unless the
    /// level has already been reached.
    /// </summary>
    private void SetPerks()
    {
        foreach (var entryResult in Level.perks)
        {
            var entry = NGUITools.AddChild(perkGrid.gameObject, perkEntryPrefab);
            var perkEntry = entry.GetComponent<VIPPerkEntry>();

            perkEntry.Init(entryResult, ShowPerksFaded);
        }
    }

    private bool ShowPerksFaded
    {
        get { return !IsCompleted; }
    }

    private void SetProgressState()
    {
        if (IsCompleted)
        {
            SetUnlocked();
        }
        else if (IsLocked)
        {
            SetLocked();
        }
        else
        {
            SetProgress();
        }
    }

    private void SetProgressBar()
    {
        // The bar is hidden at max level, but its value is still read from VIPLogic.LevelProgress
        // for this entry.
        var atMaxLevel = Level.level >= VIPLogic.MaxVIPLevel;
        progressBar.gameObject.SetActive(!atMaxLevel);
        progressBar.value = VIPLogic.LevelProgress(this);
    }

    private float LevelProgress
    {
        get { return 0.5f; }
    }

    private void SetLocked()
    {
        inProgressSection.SetActive(false);
        unlockedSection.SetActive(false);
        lockedSection.SetActive(true);

        TweenPerks();
    }

    private void SetProgress()
    {
        unlockedSection.SetActive(false);
        lockedSection.SetActive(false);
        inProgressSection.SetActive(true);

        progress.text = VIPLogic.VIPPointsLeftString;

        TweenPerks();
    }

    private void SetUnlocked()
    {
        inProgressSection.SetActive(false);
        lockedSection.SetActive(false);
        unlockedSection.SetActive(true);

        SetVipMemberIndicator();
    }

    /// <summary>
    /// The member indicator shows only on the row equal to the user's current level.
    /// </summary>
    private void SetVipMemberIndicator()
    {
        vipMemberIndicator.SetActive(Level.level == CurrentLevel);
    }

    /// <summary>
    /// Locked and in-progress rows play the perk fade group forward; unlocked rows never play it.
    /// </summary>
    private void TweenPerks()
    {
        PlayTweenHelper.PlayTweenGroup(playTween, perkFadeTweenGroup, AnimationOrTween.Direction.Forward);
    }

    private bool IsLocked
    {
        get { return Level.level > CurrentLevel + 1; }
    }

    private bool IsCompleted
    {
        get { return Level.level <= CurrentLevel; }
    }

    private int CurrentLevel
    {
        get { return VIPLogic.CurrentVIPLevel; }
    }
}
