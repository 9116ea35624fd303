/*
 * A Unity panel that fills a player card from a PlayerResult and animates its three attribute
 * rows. One of the three Init*View methods must run first; each goes through the shared Init,
 * which sets Player, names, rank sprites, position, card texture and attribute rows, then starts
 * the HandleInput click loop. The standard view also shows the cold workout buff, perks and a
 * per-frame streak loop. A training flow calls PreTraining, then AnimateProgressBars (one
 * AnimateAndUpdateProgressBar coroutine per row), then PostTraining and UpdatePlayerPostTraining.
 * Most effects share the single playTween, so every caller overwrites its tweenGroup and
 * tweenTarget just before playing it.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerInfoEntry : MonoBehaviour
{
	public GameObject streakSection;
	public GameObject coldStreakSection;
	
	public GameObject nameBannerSection;
	public GameObject nameBannerMLBSection;
	
	public GameObject maxInfoPanel;
	
	public GameObject upgradeVFX;
	public GameObject buffVFX;
		
	[Header("Skill Buffs With Tooltip")]
	public SkillBuffWithTooltip risingStarWithTooltip;
	public SkillBuffWithTooltip coldWorkoutWithTooltip;
	
	[Header("Perks")]
	public List<ClubhousePerkIcon> perks;
	
	[Header("PlayerData")]
	public PlayerPositionIndicator positionIndicator;
	public UILabel playerName;
	public UILabel playerNameMLB;
	public UILabel streakValue;
	public UILabel coldStreakValue;
	public UILabel playerHandedness;
	public UIButton renameButton;
	
	[Header("Upgrade Warning")]
	public UILabel upgradeWarningMessage;
	public GameObject upgradeWarningClick;
	
	[Header("Upgrade Readiness")]
	public UpgradeReadiness readiness;
	
	[Header("Attributes")]
	public MaxedAttribute attribute1;
	public MaxedAttribute attribute2;
	public MaxedAttribute attribute3;
	
	[Header("Rank")]
	public UISprite rankSprite;
	public UISprite rankSpriteMLB;
	public UISprite rankSpriteUpgrade;
	
	public PlayerCardTexture playerCardTexture;
	
	[Header("Tweens")]
	public UIPlayTween playTween;
	public UIPlayTween maxInfoPlayTween;
	/// <summary>
	/// NGUI UIPlayTween only plays tweens whose group number matches, so these values must equal
	/// the groups set on the tween components in the scene.
	/// </summary>
	public int attributeLevelUpTweenGroup = 10;
	public int attributeMaxedTweenGroup = 340;
	public int fadeOutLightBarTweenGroup = 300;
	public int fadeInLightBarTweenGroup = 301;
	public int upgradeVfxTweenGroup = 607;
	public int showUpgradeWarningTweenGroup = 81;
	public int hideUpgradeWarningTweenGroup = 82;
	public int showMaxInfoTweenGroup = 0;
	public int hideMaxInfoTweenGroup = 1;
	
	/// <summary>
	/// Per-frame increments for AnimateProgress on a 0 to 1 slider: a full bar takes about 100
	/// frames at 0.01, 20 at 0.05 and 10 at 0.1.
	/// </summary>
	private static float kNonLevelUpBarSpeed = 0.01f;
	private static float kLevelUpBarSpeed = 0.05f;
	private static float kManyLevelUpBarSpeed = 0.1f;
	
	/// <summary>
	/// Only the first five level-ups in one animation get a filling bar; any further ones just bump
	/// the number.
	/// </summary>
	private static int kMaxLevelsToShowProgress = 5;
	
	/// <summary>
	/// Set to 3 by UpdateAttributeLevels and decremented once by each row's
	/// AnimateAndUpdateProgressBar; the waiting loop ends when it reaches zero.
	/// </summary>
	private int progressBarsRemaining = 0;
	
	/// <summary>
	/// Set while a tooltip switch is in progress, so clicks arriving during the shrink wait are
	/// ignored.
	/// </summary>
	private bool isTogglingTooltip = false;
	/// <summary>
	/// The tooltip last toggled among the rising star, cold workout and perk tooltips; it is kept
	/// so that opening another one hides this one first.
	/// </summary>
	private VisibilityTweener currentlyToggledTooltipVisibilityTweener;
	
	public PlayerResult Player { get; private set; }
	
	/// <summary>
	/// Maps index 0, 1 and 2 onto the three attribute rows; any other index logs an error and
	/// returns null, and every loop in this class stays within 0 to 2.
	/// </summary>
	public MaxedAttribute GetAttribute(int index)
	{
		switch (index)
		{
		case 0:
			return attribute1;
		case 1:
			return attribute2;
		case 2:
			return attribute3;
		default:
			Debug.LogError("GetAttribute() index out of bounds: " + index);
			return null;
		}		
	}
	
	/// <summary>
	/// Upgrade layout: hides streaks and every progress and max indicator, shows readiness, and
	/// puts the next rank's sprite in rankSpriteUpgrade.
	/// </summary>
	public void InitUpgradeView(PlayerResult player)
	{
		Init(player);
		SetUpgradeBuffs();
		streakSection.SetActive(false);
        coldStreakSection.SetActive(false);
		
		for (int i = 0; i < 3; i++)
		{
			MaxedAttribute attribute = GetAttribute(i);
			attribute.attributeProgressSlider.gameObject.SetActive(false);
        	attribute.attributeProgressSliderLight.gameObject.SetActive(false);
			attribute.maxValueWarning.SetActive(false);
			attribute.maxedBar.SetActive(false);
		}
		
		readiness.readinessParent.SetActive(true);
		readiness.Init(player);
		// Adding 1 to the rank enum gives the rank one step above, so a player at rank value 3
		// shows the sprite for 4.
		rankSpriteUpgrade.spriteName = AtlasHelper.PlayerRankToSpriteName(player.rank + 1);
	}
	
	/// <summary>
	/// Same hiding as the upgrade view, but it shows no buffs, also collapses each row's
	/// description and hides readiness.
	/// </summary>
	public void InitSkillView(PlayerResult player)
	{
		Init(player);
		streakSection.SetActive(false);
        coldStreakSection.SetActive(false);
		
		for (int i = 0; i < 3; i++)
		{
			MaxedAttribute attribute = GetAttribute(i);
			attribute.attributeProgressSlider.gameObject.SetActive(false);
        	attribute.attributeProgressSliderLight.gameObject.SetActive(false);
			attribute.maxValueWarning.SetActive(false);
			attribute.maxedBar.SetActive(false);
			attribute.HideDescription();
		}
		
		readiness.readinessParent.SetActive(false);
	}
	
	public void InitStandardView(PlayerResult player)
	{
		Init(player);
		SetTrainingBuffs();
		SetPerks();
		
		// Only this view starts the streak loop, which runs for as long as the player's streak
		// stays active.
		StartCoroutine(Refresh());
	}
	
	// Called after upgrade
	public void UpdatePlayerPostUpgrade(PlayerResult player)
	{
		// Rebuilds the rows for the upgraded player, then hides maxValueWarning and maxedBar again
		// so the upgrade layout shows no max indicators even after CheckAndUpdateMaxedAttribute.
		Player = player;
		
		readiness.Init(player);
		
		for (int i = 0; i < 3; i++)
		{
			MaxedAttribute attribute = GetAttribute(i);
			attribute.Init(player.CreateAttribute(i));
			
			// Relies on enum ordering: Hall of Fame and any rank above it mark every row as max
			// rank.
			if (player.rank >= PlayerRank.HallOfFame)
			{
				attribute.SetMaxRank();
			}
			
			CheckAndUpdateMaxedAttribute(i, player);
			attribute.maxValueWarning.SetActive(false);
			attribute.maxedBar.SetActive(false);
		}
		rankSprite.spriteName = AtlasHelper.PlayerRankToSpriteName(player.rank);
		rankSpriteMLB.spriteName = AtlasHelper.PlayerRankToSpriteName(player.rank);
	}

	/// <summary>
	/// Shared setup for all three views; it sets Player first because SetPlayerNameInfo and later
	/// steps read it.
	/// </summary>
	private void Init(PlayerResult player)
	{
		Player = player;
		
		SetPlayerNameInfo();
		
		playerHandedness.text = Player.Handedness;
		
		rankSprite.spriteName = AtlasHelper.PlayerRankToSpriteName(player.rank);
		rankSpriteMLB.spriteName = AtlasHelper.PlayerRankToSpriteName(player.rank);
		positionIndicator.Init(player);
		
		playerCardTexture.SetPlayer(player);
		
		for (int i = 0; i < 3; i++)
		{
			MaxedAttribute attribute = GetAttribute(i);
			attribute.Init(player.CreateAttribute(i));
			if (player.rank >= PlayerRank.HallOfFame)
			{
				attribute.SetMaxRank();
			}
			CheckAndUpdateMaxedAttribute(i, player);
		}
		
		// MLB players get the MLB name banner and everyone else the regular one; both name labels
		// are filled either way.
		bool isMLB = player.playerType == PlayerType.MLB;
		nameBannerSection.SetActive(!isMLB);
		nameBannerMLBSection.SetActive(isMLB);
		
		// The input loop has no exit of its own, so it runs until Unity stops the component's
		// coroutines.
		StartCoroutine(HandleInput());		
	}
	
	// Called after training
	public void UpdatePlayerPostTraining(PlayerResult newPlayer)
	{
		// Only swaps Player and re-inits the rows; max state is checked at the end of each row's
		// bar animation instead.
		Player = newPlayer;
		
		for (int i = 0; i < 3; i++)
		{
			MaxedAttribute attribute = GetAttribute(i);
			attribute.Init(newPlayer.CreateAttribute(i));
		}
	}
	
	// Called after renaming Player
	public void UpdatePlayerPostRename(PlayerResult newPlayer)
	{
		Player = newPlayer;
		SetPlayerNameInfo();
	}
	
	/// <summary>
	/// Compares the stored Player, as the old state, against newPlayer, so call it before
	/// UpdatePlayerPostTraining replaces Player. With fraction below 1, UpdateAttributeLevels
	/// writes intermediate levels into that stored Player.
	/// </summary>
	public IEnumerator AnimateProgressBars(PlayerResult newPlayer, float fraction)
	{
		yield return StartCoroutine(UpdateAttributeLevels(Player, newPlayer, fraction));
	}
	
	public void ShowUpgradeSuccessVFX()
	{
		upgradeVFX.SetActive(true);
		playTween.tweenGroup = upgradeVfxTweenGroup;
		playTween.tweenTarget = upgradeVFX;
		playTween.Play(true);
	}
	
	public void ShowUpgradeWarningMessage(string message)
	{
		upgradeWarningMessage.text = message;
		
		playTween.tweenGroup = showUpgradeWarningTweenGroup;
		playTween.tweenTarget = gameObject;
		playTween.Play(true);
	}
	
	public void HideUpgradeWarningMessage()
	{
		playTween.tweenGroup = hideUpgradeWarningTweenGroup;
		playTween.tweenTarget = gameObject;
		playTween.Play(true);
	}
	
	/// <summary>
	/// An empty list returns at once. Otherwise every active perk whose effect appears in
	/// buffResults plays its bonus effect toward its matching row, and the coroutine waits one
	/// second only if at least one effect played.
	/// </summary>
	public IEnumerator PlayClubhousePerkBonusEffects(List<BuffResult> buffResults)
	{
		if (buffResults.Count < 1)
		{
			yield break;
		}
		
		bool wait = false;
		for (int i = 0; i < perks.Count; i++)
		{
			if (!perks[i].IsActive)
			{
				continue;
			}
			
			if (buffResults.Find(delegate (BuffResult bu) { return bu.effectType == perks[i].Effect; }) != null)
			{
				perks[i].PlayBonusEffect(PerkTweenTarget(perks[i]));
				wait = true;
			}
		}
		
		if (wait)
		{
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	/// <summary>
	/// Vision and focus perks target the first row's value label, power and speed the second, luck
	/// and mojo the third, and any other effect the panel itself.
	/// </summary>
	private Transform PerkTweenTarget(ClubhousePerkIcon icon)
	{
		switch (icon.Effect)
		{
		case BuffEffectType.ClubhousePerkBattingVision:
		case BuffEffectType.ClubhousePerkPitchingFocus:
			return attribute1.attributeValue.gameObject.transform;
		case BuffEffectType.ClubhousePerkBattingPower:
		case BuffEffectType.ClubhousePerkPitchingSpeed:
			return attribute2.attributeValue.gameObject.transform;
		case BuffEffectType.ClubhousePerkBattingLuck:
		case BuffEffectType.ClubhousePerkPitchingMojo:
			return attribute3.attributeValue.gameObject.transform;
		default:
			return gameObject.transform;
		}
	}
	
	/// <summary>
	/// Hides both sections, then refreshes the hot or cold time left every frame. When the streak
	/// ends the loop exits, and the last shown section stays visible.
	/// </summary>
	private IEnumerator Refresh()
	{
		streakSection.SetActive(false);
        coldStreakSection.SetActive(false);
		
		while (Player.IsStreakActive)
		{
			UpdateStreak();
			yield return null;
		}
	}
	
	/// <summary>
	/// One ClickListener is built once and re-run each pass; Pop returns the object that was
	/// clicked. Clicking a max warning plays the show group on maxInfoPlayTween, and clicking the
	/// info panel plays the hide group.
	/// </summary>
	private IEnumerator HandleInput()
	{
		ClickListener click = CreatePlayerInfoEntryClickListener();
		while (true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();
			
			if (clickTarget == attribute1.maxValueWarning ||
				clickTarget == attribute2.maxValueWarning ||
				clickTarget == attribute3.maxValueWarning)
			{
				maxInfoPlayTween.tweenGroup = showMaxInfoTweenGroup;
				maxInfoPlayTween.Play(true);
			}
			else if (clickTarget == maxInfoPanel)
			{
				maxInfoPlayTween.tweenGroup = hideMaxInfoTweenGroup;
				maxInfoPlayTween.Play(true);
			}			

			// This chain is checked independently of the one above. Each tooltip toggle runs as
			// its own coroutine, so the input loop keeps running while a tooltip animates.
			if (clickTarget == coldWorkoutWithTooltip.skillButton.gameObject)
			{
				StartCoroutine(ToggleTooltipVisibilityInTooltipGroup(coldWorkoutWithTooltip.tooltipVisibilityTweener));
			}
			else if (clickTarget == risingStarWithTooltip.skillButton.gameObject)
			{
				StartCoroutine(ToggleTooltipVisibilityInTooltipGroup(risingStarWithTooltip.tooltipVisibilityTweener));
			}
			else
			{
				ClubhousePerkIcon clickTargetPerkIcon = clickTarget.GetComponent<ClubhousePerkIcon>();
				if (clickTargetPerkIcon != null)
				{
					// Only perk icons held in this panel's perks list toggle a tooltip.
					if (perks.Contains(clickTarget.GetComponent<ClubhousePerkIcon>()))
					{
						StartCoroutine(ToggleTooltipVisibilityInTooltipGroup(clickTargetPerkIcon.tooltipVisibilityTweener));
					}
				}
			}
		}
	} // End HandleInput
	
	/// <summary>
	/// Registers every target HandleInput checks: the three max warnings, both skill buttons, the
	/// info panel and each perk icon. A new clickable must be attached here as well as handled
	/// there.
	/// </summary>
	private ClickListener CreatePlayerInfoEntryClickListener()
	{
		ClickListener click = new ClickListener();
		click.Attach(attribute1.maxValueWarning);
		click.Attach(attribute2.maxValueWarning);
		click.Attach(attribute3.maxValueWarning);
		
		click.Attach(coldWorkoutWithTooltip.skillButton);
		click.Attach(risingStarWithTooltip.skillButton);

		click.Attach(maxInfoPanel);
		
		foreach (ClubhousePerkIcon perk in perks)
		{
			click.Attach(perk.gameObject);
		}

		return click;
	}
	
	/// <summary>
	/// Keeps at most one tooltip open. Example: the rising star tooltip is open and cold workout is
	/// clicked, so rising star hides, the code waits its TweenScale duration if it has one, then
	/// cold workout shows and becomes current.
	/// </summary>
	private IEnumerator ToggleTooltipVisibilityInTooltipGroup(VisibilityTweener toggledTooltipVisibilityTweener)
	{
		if (isTogglingTooltip)
		{
			yield break;
		}
		
		isTogglingTooltip = true;
		
		// Current stays set after a tooltip is toggled closed, so a later click on a different one
		// runs Hide on it again before showing the new one.
		if (currentlyToggledTooltipVisibilityTweener == null ||
			currentlyToggledTooltipVisibilityTweener == toggledTooltipVisibilityTweener)
		{
			currentlyToggledTooltipVisibilityTweener = toggledTooltipVisibilityTweener;
			currentlyToggledTooltipVisibilityTweener.Toggle();
		}
		else
		{
			currentlyToggledTooltipVisibilityTweener.Hide();
			
			TweenScale shrinkTooltipTween = currentlyToggledTooltipVisibilityTweener.GetComponent<TweenScale>();
			if (shrinkTooltipTween != null)
			{
			yield return new WaitForSeconds(shrinkTooltipTween.duration);
			}

			toggledTooltipVisibilityTweener.Show();
			currentlyToggledTooltipVisibilityTweener = toggledTooltipVisibilityTweener;
		}
		
		isTogglingTooltip = false;
	}
	
	private void SetPlayerNameInfo()
	{
		playerName.text = Player.PlayerName;
		playerNameMLB.text = Player.PlayerName;
		
		ResizeNameLabel();
	}
	
	/// <summary>
	/// Works in two steps across calls. With ShrinkContent at default size, it records the current
	/// width as overflowWidth and switches to ResizeFreely without measuring. On a later call in
	/// ResizeFreely, it measures the printed text and clamps if it wraps.
	/// </summary>
	private void ResizeNameLabel()
	{
		bool isOriginalFontSize = playerName.finalFontSize == playerName.defaultFontSize;
		// We only want to calculate constraints for the player name on first load.
		// This avoids flicker that happens when changing the label constraints back and forth
		if (playerName.overflowMethod == UILabel.Overflow.ShrinkContent && isOriginalFontSize)
		{
			playerName.overflowWidth = playerName.width;
			playerName.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		else if (playerName.overflowMethod == UILabel.Overflow.ResizeFreely)
		{
			playerName.UpdateNGUIText();
			// Line count is printed height over font size, truncated: a height of 60 at size 28
			// gives 2.14, so 2 lines, which triggers the clamp.
			int lineCount = (int) (NGUIText.CalculatePrintedSize(playerName.text).y / NGUIText.fontSize);
			if (lineCount > 1)
			{
				// Name will break onto multiple lines so we need to set constraints
				ClampNameLabel();
			}
		}
	}
	
	private void ClampNameLabel()
	{
		// Font size is removed to shrink based on width.
		// Position is stored and restored because it's position is changing
		Vector3 prevPos = playerName.transform.localPosition;
		playerName.width = playerName.overflowWidth;
		// A height of one default-size line makes ShrinkContent scale the text down instead of
		// wrapping it.
		playerName.height = playerName.defaultFontSize;
		playerName.overflowMethod = UILabel.Overflow.ShrinkContent;
		playerName.transform.localPosition = prevPos;
	}
	
	private void SetTrainingBuffs()
	{
		ActivateBuff(BuffEffectType.ColdWorkout, coldWorkoutWithTooltip);
	}
	
	/// <summary>
	/// Batters get the batter perk list and every other role gets the pitcher list.
	/// </summary>
	private void SetPerks()
	{
		List<BuffEffectType> allPerks = new List<BuffEffectType>();
		if (Player.role == PlayerRole.Batter)
		{
			allPerks = ClubhousePerksLogic.AllBatterPerks;
		}
		else
		{
			allPerks = ClubhousePerksLogic.AllPitcherPerks;
		}
		SetAllPerks(allPerks);
	}
	
	/// <summary>
	/// Fills icons in list order and needs perks to hold at least allPerks.Count entries; any extra
	/// icons are left as they were.
	/// </summary>
	private void SetAllPerks(List<BuffEffectType> allPerks)
	{
		for (int i = 0; i < allPerks.Count; i++)
		{
			perks[i].Init(allPerks[i]);
			perks[i].gameObject.SetActive(true);
		}
	}
	
    private void SetUpgradeBuffs()
	{
		ActivateBuff(BuffEffectType.RisingStar, risingStarWithTooltip);
	}
	
	/// <summary>
	/// Only shows and initialises the buff object when the player has that skill active; it never
	/// hides it, so otherwise the object's existing active state remains.
	/// </summary>
	private void ActivateBuff(BuffEffectType effectType, SkillBuffWithTooltip skillObject)
	{
		if (SkillsLogic.HasSkillAndSkillIsActive(Player, effectType))
		{
			skillObject.gameObject.SetActive(true);
			skillObject.Init(Player, effectType);
		}
	}
	
	/// <summary>
	/// For a maxed row, marks it maxed and plays the maxed tween on that row's maxedBar.
	/// </summary>
	private void CheckAndUpdateMaxedAttribute(int index, PlayerResult player)
	{
		if (!player.AttributeMaxed(index))
		{
			return;
		}
		else
		{
			MaxedAttribute attribute = GetAttribute(index);
			attribute.SetMaxed();
			
			playTween.tweenGroup = attributeMaxedTweenGroup;
			playTween.tweenTarget = attribute.maxedBar;
			playTween.Play(true);
		}
	}
	
	/// <summary>
	/// Picks each row's target before animating. With fraction 1 or more it uses newPlayer's level
	/// and progress. Otherwise it goes part way: old level 2, new 5, fraction 0.5 gives remaining
	/// 1.5, so level becomes 2 + ceil(3 - 1.5) = 4 with progress 0. Old 2, new 3 gives remaining
	/// 0.5, which keeps level 3, or 2 if the new progress is 0. With no level change, progress
	/// moves 0.2 to 0.6 at half becomes 0.4.
	/// </summary>
	private IEnumerator UpdateAttributeLevels(PlayerResult player, PlayerResult newPlayer, float fraction)
	{
		progressBarsRemaining = 3;
		
		for (int i = 0; i < 3; i++)
		{
			int oldLevel = player.GetLevel(i);
	        int newLevel = newPlayer.GetLevel(i);
	        float newProgress = newPlayer.GetProgress(i);
			if (fraction < 1)
			{
				if (oldLevel != newLevel)
				{
					float remainingLevels = (newLevel- oldLevel) * (1 - fraction);
					if (remainingLevels < 1)
					{
						if (newProgress == 0)
						{
							--newLevel;
						}
						newProgress = 0;
						player.SetLevel(i, newLevel);
					}
					else
					{
						newLevel = oldLevel + Mathf.CeilToInt(newLevel - oldLevel - remainingLevels);
						newProgress = 0;
						player.SetLevel(i, newLevel);
					}
				}
				else
				{
					float oldProgress = player.GetProgress(i);
					newProgress = oldProgress + (newProgress - oldProgress) * fraction;
				}
			}
			
	        // All three rows animate at the same time; levelUps is the target level minus the old
	        // level.
	        StartCoroutine(AnimateAndUpdateProgressBar(i, newProgress, newLevel - oldLevel, oldLevel, newPlayer));
		}
		
		while (progressBarsRemaining > 0)
		{
			yield return null;
		}
	}

	
	/// <summary>
	/// Sets both sliders to the current progress, hides the progress text, fades out the light bar
	/// and closes each row's details before training animates.
	/// </summary>
	public void PreTraining()
	{
		for (int i = 0; i < 3; i++)
		{
			MaxedAttribute attribute = GetAttribute(i);
			UISlider slider = attribute.attributeProgressSlider;
			
			float val = Player.GetProgress(i);
			attribute.attributeProgressSliderLight.value = val;
			slider.value = val;
			attribute.attributeProgress.gameObject.SetActive(false);
			
			FadeOutLightProgressBar(i);
			
			attribute.closeDetailsTween.Play(true);
		}
	}
	
	public void PostTraining()
	{
		for (int i = 0; i < 3; i++)
		{
			FadeInLightProgressBar(i);
		}
	}
	
	/// <summary>
	/// Writes the new level number, plays the particle burst and runs the level-up tween on the
	/// value label.
	/// </summary>
	public void AnimateAndUpdateLevelUp(int index, int newLevel)
	{
		MaxedAttribute attribute = GetAttribute(index);
		attribute.attributeValue.text = "" + newLevel;
		attribute.levelUpParticleFx.Play();

		playTween.tweenGroup = attributeLevelUpTweenGroup;
		playTween.tweenTarget = attribute.attributeValue.gameObject;
		playTween.Play(true);
	}
	
	/// <summary>
	/// Animates the light bar only. With no level-ups it fills straight to newValue. Otherwise each
	/// level-up fills to 1, shows the new level, pauses 0.25 s and empties both sliders, then the
	/// bar fills to newValue. With 7 level-ups, the first five fill at 0.1 per frame and the last
	/// two only bump the number. Both paths decrement progressBarsRemaining.
	/// </summary>
	public IEnumerator AnimateAndUpdateProgressBar(int index, float newValue, int levelUps, int startLevel, PlayerResult newPlayer)
	{
		FadeOutLightProgressBar(index);

		if (levelUps == 0)
		{
			yield return StartCoroutine(AnimateProgress(index, newValue, kNonLevelUpBarSpeed));
			CheckAndUpdateMaxedAttribute(index, newPlayer);
			--progressBarsRemaining;
		}
		else
		{
			for (int i = 0; i < levelUps; i++)
			{
				if (i < kMaxLevelsToShowProgress)
				{
					float barSpeed = levelUps >= kMaxLevelsToShowProgress ? kManyLevelUpBarSpeed : kLevelUpBarSpeed;
					yield return StartCoroutine(AnimateProgress(index, 1, barSpeed));
				}
				
				AnimateAndUpdateLevelUp(index, startLevel + i + 1);
				yield return new WaitForSeconds(0.25f);
				
				GetAttribute(index).attributeProgressSlider.value = 0;
				GetAttribute(index).attributeProgressSliderLight.value = 0;
			}
			
			yield return StartCoroutine(AnimateProgress(index, newValue, kNonLevelUpBarSpeed));
			CheckAndUpdateMaxedAttribute(index, newPlayer);
			--progressBarsRemaining;
		}
	}
	
	/// <summary>
	/// Only moves upward and stops at the first value at or past endValue; if the bar already holds
	/// endValue or more, it returns at once.
	/// </summary>
	private IEnumerator AnimateProgress(int index, float endValue, float barSpeed)
	{
		MaxedAttribute attribute = GetAttribute(index);
		while (attribute.attributeProgressSliderLight.value < endValue)
		{
			attribute.attributeProgressSliderLight.value += barSpeed;
			yield return null;
		}
	}
	
	private void FadeOutLightProgressBar(int index)
	{
		playTween.tweenGroup = fadeOutLightBarTweenGroup;
		playTween.tweenTarget = GetAttribute(index).attributeProgressSliderLight.gameObject;
		playTween.Play(true);
	}
	
	private void FadeInLightProgressBar(int index)
	{
		playTween.tweenGroup = fadeInLightBarTweenGroup;
		playTween.tweenTarget = GetAttribute(index).attributeProgressSliderLight.gameObject;
		playTween.Play(true);
	}
	
	/// <summary>
	/// Activates only the matching section and never hides the other; Refresh hides both once
	/// before its loop starts.
	/// </summary>
	private void UpdateStreak()
	{
		if (Player.IsHotStreak)
		{
			streakSection.SetActive(true);
			streakValue.text = Player.PlayerStreak.timeLeft;
		}
		else
		{
			coldStreakSection.SetActive(true);
			coldStreakValue.text = Player.PlayerStreak.timeLeft;
		}
	}
}
