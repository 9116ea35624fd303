/*
 * Controls one level row of a skill tree, whose two large icons come from the first two buffs of a
 * training milestone. Init stores the player, milestone and ability and must run before any Set
 * method, since those re-init the icons from the stored milestone. SetAvailable, SetInactive and
 * SetSelected each recolor the icons, lock sprite, dot and background and play their own groups on
 * two UIPlayTweens. SetSelectedIcon and the click methods only forward to the icons.
 */
using System.Collections;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class SkillTreeLevel : MonoBehaviour {
	[Header("Sprites")]
	public UISprite skillLock;
	public UISprite skillDot;
	public UISprite background;
	[Header("Tweens")]
	public UIPlayTween playTween;
	public UIPlayTween backgroundTween;
	public TweenColor backgroundColorTween;

	public SkillTreeIconEntryLarge upperIcon;
	public SkillTreeIconEntryLarge lowerIcon;

	public int initTweenGroup = 501;
	public int activeTweenGroup = 505;
	public int highlightOffTweenGroup = 508;
	public int assignedTweenGroup = 509;
	public int backgroundInactiveTweenGroup = 604;
	public int hideBackgroundTweenGroup = 605;
	public int backgroundSelectedTweenGroup = 606;
	public int highlightInstantOffTweenGroup = 610;

	public PlayerBase Player {get; private set;}
	
	TrainingMilestoneResult mileStone;
	PlayerAbilityId abilityId;

	/// <summary>
	/// Resets both icons' state without tweens so a later Deselect does not animate, then plays the
	/// intro group.
	/// </summary>
	public void Init(PlayerBase player, TrainingMilestoneResult mileStone, PlayerAbilityId abilityId)
	{
		this.Player = player;
		this.mileStone = mileStone;
		this.abilityId = abilityId;
		
		this.upperIcon.Reset();
		this.lowerIcon.Reset();
		
		playTween.tweenGroup = initTweenGroup;
		playTween.Play(true);
	}

	public void SetAvailable()
	{
		// Both icons get the available color. The lock is hidden, the dot shown, and the
		// background tweened out.
		var newColor = GameColors.Instance.skillAvailableColor;
		InitIconsWithSameColor(newColor);
		skillLock.gameObject.SetActive(false);
		
		skillDot.color = newColor;
		skillDot.gameObject.SetActive(true);
		backgroundTween.tweenGroup = hideBackgroundTweenGroup;
		backgroundTween.Play(true);
		
		playTween.tweenGroup = activeTweenGroup;
		playTween.Play(true);
	}

	public void SetInactive()
	{
		var newColor = GameColors.Instance.skillLockedColor;
		// Icons are re-inited before Deselect. Since icon Init keeps selection state, icons that
		// were Selected still play their deselect tween.
		InitIconsWithSameColor(newColor);
		upperIcon.Deselect();
		lowerIcon.Deselect();
		
		background.color = GameColors.Instance.skillDefaultBackgroundColor;
		skillLock.gameObject.SetActive(true);
		
		skillDot.gameObject.SetActive(false);
		playTween.tweenGroup = highlightInstantOffTweenGroup;
		playTween.Play(true);
		backgroundTween.tweenGroup = backgroundInactiveTweenGroup;
		backgroundTween.Play(true);
	}

	public void SetSelected()
	{
		var iconColor = GameColors.Instance.GetColorForBuffType(abilityId);
		var inactiveColor = GameColors.Instance.GetColorForInactiveBuffType(abilityId);
		// Each icon gets the ability's full color if the player already chose its buff, otherwise
		// the inactive color. A chosen icon is then locked in, which always plays its deselect
		// group.
		background.color = iconColor;

		// mileStone.buffs must hold at least two entries: index 0 feeds the upper icon and index 1
		// the lower.
		var hasUpperSelection = SkillsLogic.HasSkillSelection(Player, this.abilityId, mileStone.buffs [0].effectType);
		InitUpperIcon(hasUpperSelection ? iconColor : inactiveColor);

		if (hasUpperSelection) {
			upperIcon.LockIn ();
		}

		var hasLowerSelection = SkillsLogic.HasSkillSelection(Player, this.abilityId, mileStone.buffs [1].effectType);
		InitLowerIcon(hasLowerSelection ? iconColor : inactiveColor);

		if (hasLowerSelection)
		{
			lowerIcon.LockIn ();
		}
		
		skillLock.gameObject.SetActive(false);
		skillDot.color = iconColor;
		skillDot.gameObject.SetActive(true);
		backgroundTween.tweenGroup = backgroundSelectedTweenGroup;
		backgroundTween.Play(true);
		playTween.tweenGroup = highlightOffTweenGroup;
		playTween.Play(true);
	}

	public void SetSelectedIcon(SkillTreeIconEntryLarge entry)
	{
		// If entry is neither icon, both comparisons fail, so the lower icon is selected and the
		// upper one deselected.
		SelectEntry(upperIcon == entry ? upperIcon : lowerIcon);
		DeselectEntry(upperIcon == entry ? lowerIcon : upperIcon);
	}

	public void Deselect() {
		upperIcon.Deselect();
		lowerIcon.Deselect();
	}
	
	public void AllowClicks()
	{
		upperIcon.AllowClicks();
		lowerIcon.AllowClicks();
	}

	public void DoNotAllowClicks()
	{
		upperIcon.DoNotAllowClicks();
		lowerIcon.DoNotAllowClicks();
	}

	/// <summary>
	/// Only sets the target color of the background color tween and yields one frame. It does not
	/// play that tween.
	/// </summary>
	public IEnumerator AssignSequence()
	{
		var iconColor = GameColors.Instance.GetColorForBuffType(abilityId);
		backgroundColorTween.to = iconColor;
		yield return null;
	}
	
	void MakeEntryUnavailable(SkillTreeIconEntryLarge entry) {
		entry.Unavailable();
	}

	void SelectEntry(SkillTreeIconEntryLarge entry) {
		entry.Select();
	}

	void DeselectEntry(SkillTreeIconEntryLarge entry) {
		entry.Deselect();
	}

	void InitIconsWithSameColor(Color iconColor)
	{
		InitUpperIcon(iconColor);
		InitLowerIcon(iconColor);
	}

	void InitUpperIcon(Color iconColor)
	{
		// Both icons share the milestone's level.
		upperIcon.Init(this, mileStone.buffs[0].effectType, mileStone.level, iconColor);
	}

	void InitLowerIcon(Color iconColor)
	{
		lowerIcon.Init(this, mileStone.buffs [1].effectType, mileStone.level, iconColor);
	}
}
