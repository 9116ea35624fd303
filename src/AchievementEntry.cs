/*
 * Renders one achievement row from its progress record and drives its color-state tweens. Init
 * looks up the achievement definition by id, links the collect button to it, then runs SetVisuals,
 * which sets the tween state, label shadows, text, stage, progress, icon and reward item. Collect
 * copies the server's new achieved and claimed levels into the shared progress object, plays a
 * finishing tween and waits for it, then reruns SetVisuals so the row reflects the new level.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class AchievementEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject itemEntryPrefab;

    [Header("Sections")]
    public GameObject stageSection;

    [Header("Locators")]
    public GameObject itemEntryLocator;

    [Header("Emitters")]
    public GameObject completedEmitter;

    [Header("Buttons")]
    public AchievementCollectButton collectButton;

    [Header("Labels")]
    public UILabel title;
    public UILabel description;
    public UILabel currentStage;
    public UILabel endStage;
    public UILabel progress;

    [Header("Icon")]
    public UrlTexture icon;

    [Header("Tweens")]
    public UIPlayTween playTween;

    /// <summary>
    /// Group ids for the collect and finishing tweens played by the two Collect methods.
    /// </summary>
    public int initialTweenGroup = 11;
    public int collectTweenGroup = 12;
    public int completedTweenGroup = 13;
    public int completedButNotCompletedTweenGroup = 15;

    private ItemEntry itemEntry;
    public AchievementProgressResult AchievementProgress { get; private set; }
    public AchievementResult Achievement { get; private set; }

    /// <summary>
    /// True when the achievement is ready to collect or completed; such rows drop their label
    /// shadows.
    /// </summary>
    private bool IsReadyAndCompleted
    {
        get { return AchievementLogic.IsAchievementReadyToCollect(AchievementProgress) || AchievementLogic.IsAchievementCompleted(AchievementProgress); }
    }

    /// <summary>
    /// The level to display is the entry at index levelClaimed, or the last level once the highest
    /// is reached. With three levels and levelClaimed 1, it shows levels[1].
    /// </summary>
    private AchievementLevelResult CurrentLevel
    {
        get
        {
            bool isHighestLevel = AchievementLogic.IsAchievementHighestLevel(AchievementProgress);
            return !isHighestLevel ? Achievement.levels[AchievementProgress.levelClaimed] : Achievement.levels[Achievement.levels.Count -1];
        }
    }

    public void Init(AchievementProgressResult achievementProgress)
    {
        AchievementProgress = achievementProgress;
        Achievement = AchievementLogic.AchievementForId(AchievementProgress.achievementId);

        SetCollectButton();
        SetVisuals();
    }

    public IEnumerator Collect(CollectAchievementRewardResult result)
    {
        // The progress object is updated in place, so IsAchievementCompleted and the later
        // SetVisuals both see the new levels.
        AchievementProgress.levelAchieved = result.levelAchieved;
        AchievementProgress.levelClaimed = result.levelClaimed;
        bool isCompleted = AchievementLogic.IsAchievementCompleted(AchievementProgress);
        if(isCompleted)
        {
            completedEmitter.SetActive(true); 
        }
        int tweenToPlay = isCompleted ? completedTweenGroup : completedButNotCompletedTweenGroup;

        // Waits for the tween to finish before redrawing, so the new visuals appear only after the
        // animation.
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, tweenToPlay, AnimationOrTween.Direction.Forward));

        SetVisuals();
    }

    private void SetVisuals()
    {
        ColorCode();
        RemoveDropShadows();
        SetInfo();
        SetStage();
        SetProgress();
        SetIcon();
        CreateRewardItem();
    }

    /// <summary>
    /// Picks group 12 when ready to collect, else 13 when completed, else 11, so ready takes
    /// priority over completed.
    /// </summary>
    private void ColorCode()
    {
        int tweenToPlay = 11;
        if(AchievementLogic.IsAchievementReadyToCollect(AchievementProgress))
        {
            tweenToPlay = 12;
        }
        else if(AchievementLogic.IsAchievementCompleted(AchievementProgress))
        {
            tweenToPlay = 13;
        }

        PlayTweenHelper.PlayTweenGroup(playTween, tweenToPlay, AnimationOrTween.Direction.Forward);
    }

    private void RemoveDropShadows()
    {
        UILabel.Effect effect = IsReadyAndCompleted ? UILabel.Effect.None : UILabel.Effect.Shadow;
        title.effectStyle = effect;
        description.effectStyle = effect;
        progress.effectStyle = effect;
    }
    
    private void SetInfo()
    {
        title.text = Achievement.title;

        AchievementLevelResult currentStage = CurrentLevel;
        // The level description is a format string whose {0} is filled with the reward quantity.
        description.text = string.Format(currentStage.description, currentStage.reward.quantity);
    }

    private void SetStage()
    {
        // The stage section only appears for achievements with more than one level.
        stageSection.SetActive(Achievement.levels.Count > 1);

        // The shown stage is one-based and capped at the level count: with 3 levels and
        // levelClaimed 3, it shows 3 of 3.
        int stageDisplayNumber = AchievementProgress.levelClaimed + 1;
        if(stageDisplayNumber > Achievement.levels.Count)
        {
            stageDisplayNumber = Achievement.levels.Count;
        }

        currentStage.text = stageDisplayNumber.ToString();
        endStage.text = string.Format("of {0}", Achievement.levels.Count);
    }

    private void SetProgress()
    {
        AchievementLevelResult currentStage = CurrentLevel;
        progress.text = string.Format("{0}/{1}", AchievementProgress.progress, currentStage.threshold);
    }

    private void SetIcon()
    {
        string iconAssetUrl = AchievementLogic.GetAchievementIconUrl(CurrentLevel.assetUrl);
        icon.SetItemType(iconAssetUrl);
    }

    private void SetCollectButton()
    {
        collectButton.achievement = Achievement;
    }

    private void CreateRewardItem()
    {
        // The reward item is instantiated once and reused on later SetVisuals calls, so redraws do
        // not add more children.
        if(itemEntry == null)
        {
            GameObject itemEntryGameObject = NGUITools.AddChild(itemEntryLocator, itemEntryPrefab);
            itemEntry = itemEntryGameObject.GetComponent<ItemEntry>();
        }

        itemEntry.InitWithoutTooltip(CurrentLevel.reward);
        itemEntry.SetTooltipGlobalScaleToReadableSize();

        // A collectable reward switches to the collect tween and reveals the collect button.
        if(AchievementLogic.IsAchievementReadyToCollect(AchievementProgress))
        {
            Collect();        
        }
    }

    private void Collect()
    {
        PlayTweenHelper.PlayTweenGroup(playTween, collectTweenGroup, AnimationOrTween.Direction.Forward);
        collectButton.gameObject.SetActive(true);
    }
}
