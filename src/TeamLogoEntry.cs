/*
 * Shows one team logo choice. Init stores the definition, points the texture at its sku and sets
 * the lock overlay. Locked reads back whether that overlay is active.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class TeamLogoEntry : MonoBehaviour
{
	public TeamLogoTexture teamLogoTexture;
	public GameObject lockedState;
	public UIPlayTween playTween;
	public int highlightTweenGroup = 1101;
	public int lockedTweenGroup = 1110;

	public void Init(TeamLogoDefResult def, bool locked = false)
	{
		// The definition must be stored first, since sku reads through it.
		teamLogoDef = def;
		teamLogoTexture.sku = this.sku;
		
		SetLocked(locked);
	}

	public string sku => teamLogoDef.sku;
	public bool Locked => lockedState.activeSelf;
	public TeamLogoDefResult teamLogoDef {get; private set;}	
	
	bool highlighted;


	public void SetHighlighted(bool highlighted)
	{
		// Plays the highlight group forward to turn it on and reversed to turn it off, skipping
		// repeats.
		if (this.highlighted == highlighted) {
			return;
		}
		
		this.highlighted = highlighted;
		playTween.tweenGroup = highlightTweenGroup;
		playTween.Play(highlighted);
	}
	
	void SetLocked (bool locked)
	{
		lockedState.SetActive (locked);

		// Unlocking only hides the overlay and plays no tween.
		if (locked)
		{
			playTween.tweenGroup = lockedTweenGroup;
			playTween.Play (true);
		}
	}
}
