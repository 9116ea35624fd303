/*
 * Renders one row of a league progress ladder in one of six states, each with its own section of
 * logo, bonus, player card and secondary reward. Init must run first: it stores the division and
 * reward that every later method reads, activates the section for the state, then sets the
 * checkpoint display. The Populate methods build a section and leave it hidden, so
 * AnimateToCurrent and AnimateFromCurrent can fade sections in and out when the player moves
 * between divisions. Animation runs through tween groups on playTween or on UIPlayTween components
 * added at runtime. The static currentFloorEntry records the last row that showed its divisional
 * floor.
 */
using System.Collections;
using UnityEngine;

public class LeaguesProgressEntry : MonoBehaviour
{
    public enum LeagueProgressState
    {
        Current,
        Complete,
        Incomplete,
        Locked,
        OpensNextSeason,
        Divider
    }

    [Header("Prefabs")]
    public GameObject playerCardPrefab;

    [Header("Shared")]
    public GameObject divisionsParent;
    public UILabel divisionLabel;
    public GameObject progressBar;
    public Transform progressBarLocator;
    [Header("Current")]
    public GameObject currentParent;
    public LeagueLogoEntryLocator currentLogoLocator;
    public GameObject currentPlayerCardParent;
    public UILabel currentTrainingCardCount;
    public GameObject currentBonusSection;
    public UILabel currentBonusPercentage;
    public GameObject currentProgressDot;
    public ItemEntry currentRewardEntry;
    public Tooltip currentTooltip;

    [Header("Complete")]
    public GameObject completeParent;
    public LeagueLogoEntryLocator completeLogoLocator;
    public GameObject completePlayerCardParent;
    public UILabel completeTrainingCardCount;
    public GameObject completeBonusSection;
    public UILabel completeBonusPercentage;
    public ItemEntry completeRewardEntry;
    public Tooltip completeTooltip;

	[Header("Incomplete")]
    public GameObject incompleteParent;
    public LeagueLogoEntryLocator incompLogoLocator;
    public GameObject incompPlayerCardParent;
    public UILabel incompTrainingCardCount;
    public GameObject incompBonusSection;
    public UILabel incompBonusPercentage;
    public ItemEntry incompleteRewardEntry;
    public Tooltip incompleteTooltip;
	
    [Header("Locked")]
    public GameObject lockedParent;
    public LeagueLogoEntryLocator lockedLogoLocator;

    [Header("Opens Next Season")]
    public GameObject opensSoonParent;
    public LeagueLogoEntryLocator opensSoonLogoLocator;

    [Header("Leagues Divider")]
    public GameObject leaguesDividerParent;

    [Header("League Checkpoints")]
    public GameObject checkpointSection;
    public GameObject checkpointLockedSection;
    public UILabel    checkpoint;
	public UILabel    checkpointDivision;

	[Header("Tweens")]
	public UIPlayTween playTween;

	/// <summary>
	/// Tween group ids on playTween for the checkpoint parent exit and enter, the divisional floor
	/// disappearing and appearing, and the completed and not reached checkpoint looks. Each id
	/// selects the tweeners in the prefab that carry the same group number.
	/// </summary>
	public int checkpointParentExitTweenGroup      = -10;
	public int checkpointParentEnterTweenGroup     =  10;
	public int divisionalFloorDisappearTweenGroup  = -40;
	public int divisionalFloorAppearTweenGroup     =  40;
	public int completedCheckpointTweenGroup       =  50;
	public int notReachedCheckpointTweenGroup      =  60;

	/// <summary>
	/// Groups for fading whole state sections. The fade-out group also drives
	/// PlayTweenAndWaitForFinish when a section is faded out and awaited.
	/// </summary>
	public int fadeOutTweenGroup                   =  106;
	public int fadeInTweenGroup                    =  105;

	// NOT SERIALIZED
	public LeagueDivision LeagueDivision { get; private set; }
    /// <summary>
    /// Stored by Init and may be null, in which case the row gets no player card or secondary
    /// reward.
    /// </summary>
    Baseball.DAO.League.LeagueGroupReward leagueReward;
    /// <summary>
    /// Shared by every instance and assigned only in SetCheckpointComplete, so after a list is
    /// built it holds the last row whose completed checkpoint showed the divisional floor. It
    /// starts null and nothing here clears it.
    /// </summary>
    public static LeaguesProgressEntry currentFloorEntry = null;

    /// <summary>
    /// Only the chosen state's section is activated, and the other sections are not touched here. A
    /// division with no display string hides the division header. Otherwise, for a display string
    /// B, the label reads DIV B.
    /// </summary>
    public void Init(LeagueDivision division, LeagueProgressState state, Baseball.DAO.League.LeagueGroupReward rewards)
    {
        LeagueDivision = division;

        var divisionToDisplay = LeagueLogic.LeagueDivisionString(LeagueLogic.LeagueDivisionToDivision(division));

        if (string.IsNullOrEmpty(divisionToDisplay))
        {
            divisionsParent.SetActive(false);
        }
        else
        {
            divisionLabel.text = "DIV " + divisionToDisplay;
        }

        leagueReward = rewards;

        // Every enum value has a case. Divider also hides the division header, even when a label
        // was just set.
        switch (state)
        {
            case LeagueProgressState.Current:
                InitCurrent();
                break;
            case LeagueProgressState.Complete:
                InitComplete();
                break;
            case LeagueProgressState.Incomplete:
                InitIncomplete();
                break;
            case LeagueProgressState.Locked:
                InitLocked();
                break;
            case LeagueProgressState.OpensNextSeason:
                InitOpensNextSeason();
                break;
            case LeagueProgressState.Divider:
                InitDivider();
                break;
        }

        // Runs after the state section so the checkpoint display can depend on both the division
        // and the state.
        SetCheckpoint(division, state);
    }

    /// <summary>
    /// Moves this row into the current state: the current section fades in at once. On promotion, a
    /// checkpoint row first swaps its checkpoint to newDivision, then the incomplete section fades
    /// out and the divisional floor appears. On demotion, the complete section fades out before any
    /// checkpoint swap. Start it with StartCoroutine and yield on it to wait for the whole
    /// sequence.
    /// </summary>
    public IEnumerator AnimateToCurrent(bool promotion, LeagueDivision newDivision)
    {
        currentParent.SetActive(true);
        PlayTween(currentParent, fadeInTweenGroup);

        if (promotion)
        {
            if (LeagueLogic.IsCheckpoint(LeagueDivision))
            {
                yield return StartCoroutine(PromotedCheckpoint(newDivision));
            }

            // Activated before the fade-out so the tween has a visible section to fade. The
            // coroutine waits for the fade to finish before showing the floor.
            incompleteParent.SetActive(true);
            yield return StartCoroutine(
                PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, fadeOutTweenGroup, AnimationOrTween.Direction.Forward, incompleteParent)
            );
            
            PlayTweenHelper.PlayTweenGroup(playTween, divisionalFloorAppearTweenGroup, AnimationOrTween.Direction.Forward);
        }
        else
        {
            completeParent.SetActive(true);
            yield return StartCoroutine(
                PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, fadeOutTweenGroup, AnimationOrTween.Direction.Forward, completeParent)
            );

            if (LeagueLogic.IsCheckpoint(LeagueDivision))
            {
                yield return StartCoroutine(DemotedCheckpoint(newDivision));
            }
        }
    }

    /// <summary>
    /// Counterpart for the row being left: current fades out and complete fades in on promotion,
    /// incomplete otherwise. It starts the tweens without waiting, so it returns before they
    /// finish.
    /// </summary>
    public void AnimateFromCurrent(bool promotion)
    {
        currentParent.SetActive(true);
        PlayTween(currentParent, fadeOutTweenGroup);

        if (promotion)
        {
            completeParent.SetActive(true);
            PlayTween(completeParent, fadeInTweenGroup);
        }
        else
        {
            incompleteParent.SetActive(true);
            PlayTween(incompleteParent, fadeInTweenGroup);
        }
    }

    /// <summary>
    /// Plays the disappear group, the counterpart of the floor appear group played by
    /// AnimateToCurrent and SetCheckpointComplete.
    /// </summary>
    public void ReleaseDivisionFloor()
    {
        PlayTweenHelper.PlayTweenGroup(playTween, divisionalFloorDisappearTweenGroup, AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// Builds the current section from the stored division and reward, then hides it so
    /// AnimateToCurrent can reveal it later. Init must have run first.
    /// </summary>
    public void PopulateCurrent()
    {
        InitCurrent();
        currentParent.SetActive(false);
    }

    public bool IsCheckpoint
    {
        get
        {
            return LeagueLogic.IsCheckpoint(LeagueDivision);
        }
    }

    /// <summary>
    /// Hides the checkpoint parent and waits, then changes the label to newDivision's league name
    /// while it is hidden. It switches to the completed look, waits for the parent to re-enter,
    /// then hides the locked overlay.
    /// </summary>
    IEnumerator PromotedCheckpoint(LeagueDivision newDivision)
    {
        yield return StartCoroutine(
            PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, checkpointParentExitTweenGroup, AnimationOrTween.Direction.Forward)
        );

        checkpointDivision.text = LeagueLogic.LeagueWithoutDivisionString(newDivision);

        PlayTweenHelper.PlayTweenGroup(playTween, completedCheckpointTweenGroup, AnimationOrTween.Direction.Forward);

        yield return StartCoroutine(
            PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, checkpointParentEnterTweenGroup, AnimationOrTween.Direction.Forward)
        );

        checkpointLockedSection.SetActive(false);
    }

    /// <summary>
    /// Same sequence as PromotedCheckpoint but with the not reached look, and the locked overlay is
    /// left as it was.
    /// </summary>
    IEnumerator DemotedCheckpoint(LeagueDivision newDivision)
    {
        yield return StartCoroutine(
            PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, checkpointParentExitTweenGroup, AnimationOrTween.Direction.Forward)
        );

        checkpointDivision.text = LeagueLogic.LeagueWithoutDivisionString(newDivision);

        PlayTweenHelper.PlayTweenGroup(playTween, notReachedCheckpointTweenGroup, AnimationOrTween.Direction.Forward);

        yield return StartCoroutine(
            PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, checkpointParentEnterTweenGroup, AnimationOrTween.Direction.Forward)
        );
    }

    // not all leagues offer a secondary reward (boosters for example)
    // we also only show a single secondary reward per league (the first one in the list)
    Baseball.DAO.Results.ItemResult GetSecondaryRewardItem()
    {
        if (leagueReward == null)
        {
            return null;
        }

        if (leagueReward.items == null)
        {
            return null;
        }

        // Player items are skipped. For items of types Player, X and Y this returns the X item,
        // and a list holding only players returns null, just as a missing reward or item list
        // does.
        foreach (var item in leagueReward.items)
        {
            if (item.itemType == ItemType.Player)
                continue;

            return item;
        }

        return null;
    }

    /// <summary>
    /// Does nothing when there is no reward or no reward player, leaving the section without a card
    /// and with its tooltip text unchanged. Otherwise it builds a random player, applies the reward
    /// template through UpdateFromLightPlayer and blanks the names. The card's collider is
    /// disabled, and showGlow is true only when called from InitCurrent.
    /// </summary>
    void CreatePlayerCard(GameObject playerParent, bool showGlow, Tooltip tooltip)
    {
        if (leagueReward == null)
        {
            return;
        }

        if (leagueReward.player == null)
        {
            return;
        }

        var tPlayer = Baseball.DAO.Results.PlayerResult.CreateRandom();
        tPlayer.GenerateRandomAppearance();
        tPlayer.UpdateFromLightPlayer(leagueReward.player);
        tPlayer.firstName = tPlayer.lastName = string.Empty; // hide names

        var playerCard       = NGUITools.AddChild(playerParent, playerCardPrefab);
        var playerCardScript = playerCard.GetComponent<PlayerCardHolder>();
        playerCardScript.Init(tPlayer, PlayerCardHolder.Scale.Default, PlayerCardHolder.SelectionType.None);
        playerCardScript.DisableCollider();

        playerCardScript.ApplyLeagueChanges(showGlow);

        tooltip.SetText(PlayerLogic.TooltipText(tPlayer));
        tooltip.SetGlobalScaleToReadableSize();
    }

    /// <summary>
    /// Skips prefabs that have no reward entry for this state. item is null when the reward has no
    /// secondary item, and it is passed to ItemEntry.Init as it is.
    /// </summary>
    void InitRewardEntry(ItemEntry entryToPopulate, Baseball.DAO.Results.ItemResult item)
    {
        if (entryToPopulate == null)
        {
            return;
        }

        entryToPopulate.Init(item, ItemEntry.TooltipLocation.Top);
        entryToPopulate.SetTooltipGlobalScaleToReadableSize();
    }

    /// <summary>
    /// Only the current section gets a glowing player card. The progress bar is turned on here and
    /// in InitComplete, and off for every other state.
    /// </summary>
    private void InitCurrent()
    {
        currentParent.SetActive(true);
        LeagueLogoEntry.Create(LeagueDivision, currentLogoLocator);
        InitBonus(currentBonusSection, currentBonusPercentage);
        progressBar.SetActive(true);
        CreatePlayerCard(currentPlayerCardParent, true, currentTooltip);

        var secondaryRewardItem = GetSecondaryRewardItem();
        InitRewardEntry(currentRewardEntry, secondaryRewardItem);
    }

    /// <summary>
    /// Like PopulateCurrent, builds the complete section and hides it for AnimateFromCurrent to
    /// fade in on promotion.
    /// </summary>
    public void PopulateComplete()
    {
        InitComplete();
        completeParent.SetActive(false);
    }

    private void InitComplete()
    {
        completeParent.SetActive(true);
        LeagueLogoEntry.Create(LeagueDivision, completeLogoLocator);
        InitBonus(completeBonusSection, completeBonusPercentage);
        progressBar.SetActive(true);
        CreatePlayerCard(completePlayerCardParent, false, completeTooltip);

        var secondaryRewardItem = GetSecondaryRewardItem();
        InitRewardEntry(completeRewardEntry, secondaryRewardItem);
    }

    /// <summary>
    /// Prepared hidden for AnimateFromCurrent to fade in on demotion.
    /// </summary>
    public void PopulateIncomplete()
    {
        InitIncomplete();
        incompleteParent.SetActive(false);
    }

    private void InitIncomplete()
    {
        incompleteParent.SetActive(true);
        LeagueLogoEntry.Create(LeagueDivision, incompLogoLocator);
		InitBonus(incompBonusSection, incompBonusPercentage);
		
        progressBar.SetActive(false);
		CreatePlayerCard(incompPlayerCardParent, false, incompleteTooltip);

        var secondaryRewardItem = GetSecondaryRewardItem();
        InitRewardEntry(incompleteRewardEntry, secondaryRewardItem);
    }

    /// <summary>
    /// Locked and opens-next-season rows show only a logo, with no bonus, card or reward.
    /// </summary>
    private void InitLocked()
    {
        lockedParent.SetActive(true);
        LeagueLogoEntry.Create(LeagueDivision, lockedLogoLocator);
        progressBar.SetActive(false);
    }

    private void InitOpensNextSeason()
    {
        opensSoonParent.SetActive(true);
        LeagueLogoEntry.Create(LeagueDivision, opensSoonLogoLocator);
        progressBar.SetActive(false);
    }

    /// <summary>
    /// Turns the row into a separator: the division header is hidden, the divider is shown and no
    /// logo is created.
    /// </summary>
    private void InitDivider()
    {
        divisionsParent.SetActive(false);
        leaguesDividerParent.SetActive(true);
        progressBar.SetActive(false);
    }

	/// <summary>
	/// Hides the bonus section when there is no positive bonus. It never activates the section
	/// here, so a section that is already hidden stays hidden.
	/// </summary>
	private void InitBonus(GameObject bonusObject, UILabel bonusLabel)
	{
		var bonusText = GetDivisionBonusText();

		if (string.Equals(bonusText, string.Empty))
		{
			bonusObject.SetActive(false);
		}
		else
		{
			bonusLabel.text = bonusText;
		}
	}
	
	/// <summary>
	/// Non-checkpoint divisions clear both checkpoint sections. For checkpoints, Locked shows the
	/// locked overlay, and Current and Complete show the completed checkpoint. Incomplete,
	/// OpensNextSeason and Divider fall to the not achieved case.
	/// </summary>
	private void SetCheckpoint(LeagueDivision division, LeagueProgressState state)
    {
        if (!LeagueLogic.IsCheckpoint(division))
        {
            ClearCheckpoint();
            return;
        }

        if (state == LeagueProgressState.Locked)
        {
            SetCheckpointLocked();
        }
        else if (IsCurrentOrComplete(state))
        {
            SetCheckpointComplete();
        }
        else
        {
            SetCheckpointNotAchieved();
        }
    }
    
    void ClearCheckpoint()
    {
        checkpoint.text = string.Empty;
        checkpointDivision.text = string.Empty;
        checkpointLockedSection.SetActive(false);
        checkpointSection.SetActive(false);
    }

    void SetCheckpointLocked()
    {
        checkpointLockedSection.SetActive(true);
        checkpointSection.SetActive(false);

        SetCheckpointLabel();
    }

    void SetCheckpointComplete()
    {
        checkpointSection.SetActive(true);
        checkpointLockedSection.SetActive(false);

        SetCheckpointLabel();

        // A checkpoint that LeagueLogic judges too low plays the exit group instead of the
        // completed look and floor, and does not become currentFloorEntry. Otherwise this row
        // takes over currentFloorEntry, so when rows are initialised in order the last qualifying
        // one wins.
        bool isTooLowOfACheckpoint = LeagueLogic.IsTooLowOfACheckpoint(LeagueDivision);
        if (isTooLowOfACheckpoint)
        {
            PlayTweenHelper.PlayTweenGroup(playTween, checkpointParentExitTweenGroup, AnimationOrTween.Direction.Forward);
        }
        else
        {
            PlayTweenHelper.PlayTweenGroup(playTween, completedCheckpointTweenGroup, AnimationOrTween.Direction.Forward);
            PlayTweenHelper.PlayTweenGroup(playTween, divisionalFloorAppearTweenGroup, AnimationOrTween.Direction.Forward);
            currentFloorEntry = this;
        }
    }

    /// <summary>
    /// Shows the checkpoint section with its division label but plays no tween here.
    /// </summary>
    void SetCheckpointNotAchieved()
    {
        checkpointSection.SetActive(true);
        checkpointLockedSection.SetActive(false);

        SetCheckpointLabel();
    }

    void SetCheckpointLabel()
    {
        checkpointDivision.text = LeagueLogic.LeagueWithoutDivisionString(LeagueDivision);
    }

    /// <summary>
    /// Adds a new UIPlayTween to target on every call, set to include children and to play the
    /// given group forward at once. It does not wait for the tween to finish.
    /// </summary>
    void PlayTween(GameObject target, int tweenGroup)
    {
        var tween = target.AddComponent<UIPlayTween>();
        tween.includeChildren = true;
        tween.trigger = AnimationOrTween.Trigger.OnActivate;
        tween.tweenGroup = tweenGroup;
        tween.Play(true);
    }

    bool IsCurrentOrComplete(LeagueProgressState state)
    {
        return state == LeagueProgressState.Complete || state == LeagueProgressState.Current;
    }

	/// <summary>
	/// Looks up the division's name in the session payout modifier table and turns the multiplier
	/// into a percentage above base. For example, 1.25 gives 125 - 100 = 25 and +25%, while 1.0
	/// gives 0 and 0.9 gives -10, and both of those return empty. A missing key also returns empty,
	/// which InitBonus treats as no bonus.
	/// </summary>
	string GetDivisionBonusText()
	{
		if (ApplicationSession.Instance.settings.leagueBasePayoutModifierTable.ContainsKey( LeagueDivision.ToString() )) 
		{
			var    bonusValue   = ApplicationSession.Instance.settings.leagueBasePayoutModifierTable[ LeagueDivision.ToString() ];
			int bonusPercentage = Mathf.RoundToInt((float)(bonusValue * 100)) - 100;
			
			if (bonusPercentage > 0)
			{
				return string.Format("+{0}%", bonusPercentage);
			}
		}
		
		return string.Empty;
	}
}
