/*
 * Drives one large skill icon inside a skill tree level. Init names every sprite from the buff
 * type and plays an intro tween group. The selection methods switch a three-state flag and play
 * matching groups on the one shared UIPlayTween. The flag decides whether Deselect animates and
 * which color DescriptionColor returns. Clicks are turned on or off through the object's
 * BoxCollider2D. PlaySkillAssignSequence is a coroutine that waits for the assign animation to end
 * before replaying the select group.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class SkillTreeIconEntryLarge : MonoBehaviour
{
	[Header("Tweens")]
	public UISprite iconSprite;
	public UISprite iconCenter;
	public UISprite iconShadow;
	public UISprite iconGlow;
	public UISprite iconVFX;
	public UISprite iconVFXGlow;
	public UISprite iconSelected;
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int initializeTweenGroup = 501;
	public int deselectTweenGroup = 502;
	public int selectTweenGroup = 503;
	public int assignTweenGroup = 504;
	public int assignedTweenGroup = 507;

	public GameObject vfxParent;

	public BuffEffectType BuffType {
		get;
		private set;
	}
	public int Level {
		get;
		private set;
	}
	public SkillTreeLevel ParentLevel {
		get;
		private set;
	}

	/// <summary>
	/// Color given at Init, reused by DescriptionColor while the icon is Selected.
	/// </summary>
	private Color iconBaseColor;
	
	private SelectState selectionState;
	public enum SelectState {
		Init,
		Selected,
		LockedIn
	}

	/// <summary>
	/// Does not touch selectionState, so re-initing an icon keeps whatever selection it had.
	/// </summary>
	public void Init(SkillTreeLevel parentLevel, BuffEffectType buffType, int level, Color iconColor)
	{
		BuffType = buffType; 
		Level = level;
		ParentLevel = parentLevel;
		iconBaseColor = iconColor;
		
		var baseName = SkillsMap.EnumToImageName(buffType, SkillsMap.ImageType.Size128);
		iconSprite.spriteName = baseName;
		iconVFX.spriteName = baseName;
		iconGlow.spriteName = baseName;
		
		iconSprite.color = iconBaseColor;
		var innerGlow = SkillsMap.EnumToImageName(buffType, SkillsMap.ImageType.Glow);
		iconShadow.spriteName = innerGlow;
		iconVFXGlow.spriteName = innerGlow;
		iconCenter.spriteName = SkillsMap.EnumToIconBackground(buffType, SkillsMap.ImageType.Size128);
		iconSelected.spriteName = SkillsMap.EnumToIconSelection(BuffType);
		
		playTween.tweenGroup = initializeTweenGroup;
		playTween.Play(true);
	}

	public void Reset()
	{
		// Changes state without a tween, so a following Deselect plays nothing.
		selectionState = SelectState.Init;
	}

	/// <summary>
	/// Ends back in Init: Deselect sees LockedIn, resets the state and always plays the deselect
	/// group.
	/// </summary>
	public void LockIn()
	{
		selectionState = SelectState.LockedIn;
		Deselect();
	}
	
	public void Unavailable()
	{
		var newColor = GameColors.Instance.skillLockedColor;
		iconSprite.color = newColor;
		iconCenter.color = newColor;
		iconGlow.color = newColor;
	}

	public void Select()
	{
		selectionState = SelectState.Selected;
		playTween.tweenGroup = selectTweenGroup;
		playTween.Play(true);
	}

	/// <summary>
	/// Leaves the same state as Select but plays the assign group instead.
	/// </summary>
	public void Assign()
	{
		selectionState = SelectState.Selected;
		playTween.tweenGroup = assignTweenGroup;
		playTween.Play(true);
	}

	public void Deselect() {
		// Animates only when leaving Selected or LockedIn, so repeated calls or a call after Reset
		// play no tween.
		if (selectionState != SelectState.Init)
		{
			selectionState = SelectState.Init;
			playTween.tweenGroup = deselectTweenGroup;
			playTween.Play(true);
		}
	}

	public void AllowClicks()
	{
		GetComponent<BoxCollider2D>().enabled = true;
	}

	public void DoNotAllowClicks()
	{
		GetComponent<BoxCollider2D>().enabled = false;
	}

	public Color DescriptionColor()
	{	
		// Only Selected gives the icon's own color. Init and LockedIn both give the locked color.
		return selectionState == SelectState.Selected ? iconBaseColor : GameColors.Instance.skillLockedColor;
	}

	public IEnumerator PlaySkillAssignSequence()
	{
		bool isPlaying = true;
		vfxParent.SetActive(true);
		playTween.tweenGroup = assignedTweenGroup;
		// The callback flips the captured isPlaying flag and hides the VFX, which ends the wait
		// loop below.
		EventDelegate.Add(playTween.onFinished, delegate{ 
			isPlaying = false;
			vfxParent.SetActive(false);
		});
		playTween.Play(true);
		
		while(isPlaying)
		{	
			yield return null;
		}

		// After the assign group finishes, pauses a quarter second, then returns the icon to its
		// selected look.
		yield return new WaitForSeconds(0.25f);

		playTween.tweenGroup = selectTweenGroup;
		playTween.Play(true);
	}
}
