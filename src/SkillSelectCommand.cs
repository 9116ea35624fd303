/*
 * Drives the skill-tree screen for one player. OnRun registers a back-only nav handle, may start
 * the first-time tutorial, builds the shell and skills panels, then starts two endless coroutines:
 * one for rename clicks and one for clicks in the skills panel. The click loop dispatches on the
 * clicked object. Tab colliders switch the ability shown, an icon entry records its buff type,
 * level and entry in the shared SkillDefinition, and the assign and reset buttons send server
 * requests. OnExit destroys the nav handle and OnDestroy destroys the panels.
 */
using Baseball.DAO.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillSelectCommand : TypedBaseCommand<SkillSelectCommand>
{
	private PlayerRenameCommand renameCommand;
	private PlayerShellPanel shellPanel;
	private PlayerSkillsPanel skillsPanel;
	private SkillsPlayerFTEPanel skillsFTEPanel;
	/// <summary>
	/// The parent SkillsCommand passes this in and keeps it, so the selected ability, player,
	/// entry, buff type and level written here are still visible to the parent after this command
	/// completes.
	/// </summary>
	private SkillsCommand.SkillDefinition skillDefinition;
	private MenuNavCommand.NavHandle navHandle;
	/// <summary>
	/// Icon entry most recently clicked. ClearSelection deselects it before a tab switch or an
	/// assignment, so no highlight is left over when the panel rebuilds.
	/// </summary>
	private SkillTreeIconEntryLarge lastSelected;
	/// <summary>
	/// Starts null, so the first click on any tab switches it. Further clicks on the already active
	/// tab match no tab branch, which avoids replaying the tween.
	/// </summary>
	private GameObject lastSelectedTab;

	/// <summary>
	/// The definition must be set before Run, because OnRun reads selectedPlayer and
	/// selectedAbility from it.
	/// </summary>
	public static SkillSelectCommand Create(BaseCommand parent, SkillsCommand.SkillDefinition skillDefinition)
	{
		SkillSelectCommand instance = Create(parent);
		instance.skillDefinition = skillDefinition;
		return instance;
	}

	protected override void OnRun()
	{
		// The nav handle is created first so that HideNav, called from ShowFTE, has a handle to
		// update.
		CreateHandle();
		if (SkillsLogic.ShouldShowSkillsFTE)
		{
			// The tutorial is started but not awaited, so the panels below are built while it
			// plays.
			StartCoroutine(ShowFTE());
		}

		// create the shell panel
		shellPanel = PlayerShellPanel.Create(skillDefinition.selectedPlayer);
		// Fills the "skills.title" format with the localized role name: the pitcher label for a
		// pitcher and the batter label for any other role.
		shellPanel.InitSkill(string.Format(StringTable.GetExpandedString("skills.title"), skillDefinition.selectedPlayer.role == PlayerRole.Pitcher ? StringTable.GetExpandedString("game.playerRolePitcher") : StringTable.GetExpandedString("game.playerRoleBatter")));

		// create the skills panel with this skill pre-selected
		skillsPanel = PlayerSkillsPanel.Create();
		skillsPanel.Init(skillDefinition.selectedPlayer, skillDefinition.selectedAbility);

		// The rename loop and the panel click loop both run for the life of the command.
		StartCoroutine(RenameFlow());
		StartCoroutine(ListenForClick());
		
	}
	

	IEnumerator ListenForClick()
	{
		// wait for completing the load stuff
		yield return 1;

		ClickListener click = skillsPanel.CreateClicklistener();

		// Each tab maps to a pair of abilities, one for batters and one for everyone else. For
		// example, tab 2 gives BattingPower for a batter and PitchingSpeed for a pitcher.
		bool isBatter = skillDefinition.selectedPlayer.role == PlayerRole.Batter;

		while (true)
		{
			// Suspends until a click arrives; Pop then takes the clicked object.
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			if (clickTarget == skillsPanel.attrib1Toggle.toggleCollider && clickTarget != lastSelectedTab)
			{ 
				lastSelectedTab = skillsPanel.attrib1Toggle.toggleCollider;

				skillsPanel.SwitchTab(skillsPanel.attrib1Toggle.toggleCollider);

				yield return StartCoroutine(SwitchToSkill(isBatter ? PlayerAbilityId.BattingVision : PlayerAbilityId.PitchingFocus));
			}
			else if (clickTarget == skillsPanel.attrib2Toggle.toggleCollider && clickTarget != lastSelectedTab)
			{
				lastSelectedTab = skillsPanel.attrib2Toggle.toggleCollider;

				skillsPanel.SwitchTab(skillsPanel.attrib2Toggle.toggleCollider);

				yield return StartCoroutine(SwitchToSkill(isBatter ? PlayerAbilityId.BattingPower : PlayerAbilityId.PitchingSpeed));
			}
			else if (clickTarget == skillsPanel.attrib3Toggle.toggleCollider && clickTarget != lastSelectedTab)
			{
				lastSelectedTab = skillsPanel.attrib3Toggle.toggleCollider;

				skillsPanel.SwitchTab(skillsPanel.attrib3Toggle.toggleCollider);

				yield return StartCoroutine(SwitchToSkill(isBatter ? PlayerAbilityId.BattingLuck : PlayerAbilityId.PitchingMojo));
			}
			else if (clickTarget == skillsPanel.assignButton.gameObject)
			{
				yield return StartCoroutine(AssignSkill());
			}
			else if (clickTarget == skillsPanel.resetButton.gameObject)
			{
				yield return StartCoroutine(ResetSkills());
			}
			else if (clickTarget.name.StartsWith("SkillTreeIconEntry"))
			{
				// hide the FTE if it's active.
				if (skillsFTEPanel != null)
				{
					skillsFTEPanel.EntryClick();
				}

				SkillTreeIconEntryLarge entry = clickTarget.GetComponent<SkillTreeIconEntryLarge>();

				skillDefinition.selectedBuffType = entry.BuffType;
				skillDefinition.buffLevel = entry.Level;

				// The previous entry's level is deselected only when a different entry is clicked.
				// Clicking the same entry again just reselects it.
				if (lastSelected != null && lastSelected != entry)
				{
					lastSelected.ParentLevel.Deselect();
				}

				entry.ParentLevel.SetSelectedIcon(entry);
				skillDefinition.selectedEntry = entry;

				skillsPanel.ChangeDescriptionAndShowButton(entry);

				lastSelected = entry;
			}
		}
	}

	/// <summary>
	/// Input stays locked through the out-tween, the switch and the in-tween, so no click lands
	/// mid-transition. selectedAbility is set between the tweens so the definition matches what the
	/// panel shows.
	/// </summary>
	IEnumerator SwitchToSkill(PlayerAbilityId abilityId)
	{
		skillsPanel.LockInput();

		ClearSelection();

		yield return StartCoroutine(skillsPanel.TweenSkillsOut());

		skillDefinition.selectedAbility = abilityId;

		skillsPanel.SwitchToSkill(abilityId);

		yield return StartCoroutine(skillsPanel.TweenSkillsIn());
		
		skillsPanel.UnlockInput();
	}

	/// <summary>
	/// Builds the request from the definition's ability, buff type, level and player id, with the
	/// enums cast to int. On failure it only unlocks input. On success it updates the roster
	/// caches, replaces selectedPlayer with the server's copy, plays the entry's assign animation,
	/// clears selectedEntry and re-initializes the panel.
	/// </summary>
	IEnumerator AssignSkill()
	{
		ClearSelection();

		skillsPanel.Assign();

		// create the skill assign request
		SelectPlayerSkillRequest skillRequest = new SelectPlayerSkillRequest();
		skillRequest.args.abilityId = (int)skillDefinition.selectedAbility;
		skillRequest.args.effectType = (int)skillDefinition.selectedBuffType;
		skillRequest.args.level = skillDefinition.buffLevel;
		skillRequest.args.playerId = skillDefinition.selectedPlayer.id;

		// send it
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, skillRequest, "Assigning Skill to Player");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		// request failed
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			skillsPanel.UnlockInput();
			yield break;
		}

		// success
		RosterLogic.UpdatePlayer(skillRequest.response.result.player);
		RosterLogic.UpdateBuff(skillRequest.response.result.buff);

		skillDefinition.selectedPlayer = skillRequest.response.result.player;

		// play some more animations
		yield return StartCoroutine(skillDefinition.selectedEntry.PlaySkillAssignSequence());
		skillDefinition.selectedEntry = null;

		skillsPanel.InitAfterAssigningASkill(skillDefinition.selectedPlayer, skillDefinition.selectedAbility);
	}

	/// <summary>
	/// Any result other than Cancel goes on to the reset. A token request is sent while
	/// ResetPlayerSkillCount is above zero; otherwise a currency request is sent.
	/// </summary>
	IEnumerator ResetSkills()
	{
		skillsPanel.LockInput();

		// pops open the purchase confirmation panel
		PurchaseConfirmationCommand purchaseConfirmCommand = PurchaseConfirmationCommand.Create(this, SkillsLogic.TokenParametersForSkillsReset());
		yield return StartCoroutine(purchaseConfirmCommand.RunAndWait());
		purchaseConfirmCommand.Destroy();

		// cancelled, don't reset anything
		if (purchaseConfirmCommand.CommandResult == PurchaseConfirmationCommand.Result.Cancel)
		{
			skillsPanel.UnlockInput();
			yield break;
		}

		if (UserLogic.ResetPlayerSkillCount() > 0)
		{
			ResetPlayerSkillsUsingTokenRequest tokenRequest = new ResetPlayerSkillsUsingTokenRequest();
			tokenRequest.args.playerId = skillDefinition.selectedPlayer.id;
			yield return StartCoroutine(ResetPlayerSkills(tokenRequest));
		}
		else
		{
			ResetPlayerSkillsUsingCurrencyRequest currencyRequest = new ResetPlayerSkillsUsingCurrencyRequest();
			currencyRequest.args.playerId = skillDefinition.selectedPlayer.id;
			yield return StartCoroutine(ResetPlayerSkills(currencyRequest));
		}

	}

	/// <summary>
	/// Shared by both reset request types. The type is checked only after success, to read the
	/// balance from the matching response. The player's skills are then reset locally and the panel
	/// is rebuilt on the same ability.
	/// </summary>
	IEnumerator ResetPlayerSkills(Request request)
	{
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, request, "Making a substitution");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		// request failed
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			skillsPanel.UnlockInput();
			yield break;
		}

		if (request is ResetPlayerSkillsUsingTokenRequest)
		{
			UserLogic.BalanceUpdate((request as ResetPlayerSkillsUsingTokenRequest).response.result);
		}
		else
		{
			UserLogic.BalanceUpdate((request as ResetPlayerSkillsUsingCurrencyRequest).response.result);
		}

		UserLogic.ResetPlayerSkills(skillDefinition.selectedPlayer);

		// reinit the skills panel
		skillsPanel.Init(skillDefinition.selectedPlayer, skillDefinition.selectedAbility);
	}

	/// <summary>
	/// The back button is hidden while the tutorial plays. Completion is recorded and the button
	/// shown again only after the tutorial coroutine finishes.
	/// </summary>
	IEnumerator ShowFTE()
	{
		HideNav();
		skillsFTEPanel = SkillsPlayerFTEPanel.Create();
		yield return StartCoroutine(skillsFTEPanel.ShowFTE());
		skillsFTEPanel.Destroy();
		SkillsLogic.RecordFTEComplete();
		ShowNav();
	}

	IEnumerator SkillsResetFTE()
	{
		skillsPanel.ShowResetFTE();
		ClickListener click = new ClickListener();
		click.Attach(skillsPanel.resetFTECompleteButton);
		yield return StartCoroutine(click);

		SkillsLogic.RecordResetFTEComplete();
	}

	/// <summary>
	/// Does nothing when no entry is selected.
	/// </summary>
	void ClearSelection()
	{
		if (lastSelected != null)
		{
			lastSelected.Deselect();
			lastSelected = null;
		}
	}

	void HideNav()
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	void ShowNav()
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	/// <summary>
	/// Each rename click hides the skills panel, runs the rename command to completion, then shows
	/// the panel again. PopAll drops clicks queued during the rename so they do not start another
	/// one.
	/// </summary>
	private IEnumerator RenameFlow ()
	{
		ClickListener click = shellPanel.GetRenameClickListener();

		while (true)
		{
			yield return StartCoroutine(click);

			skillsPanel.HidePanelForPlayerRename(true);
			// The rename command gets this command's back handler, so going back from it exits
			// this whole command.
			renameCommand = PlayerRenameCommand.Create(this, shellPanel, OnBackButton);

			yield return StartCoroutine(renameCommand.RunAndWait());
			renameCommand.Destroy();

			skillsPanel.HidePanelForPlayerRename(false);

			click.PopAll();
		}
	}

	void OnBackButton()
	{
		Exit();
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;

		// The template returns the adjusted handle, so it is assigned back before being
		// registered.
		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnDestroy ()
	{
		// destroy the shell panel
		if (shellPanel != null)
		{
			shellPanel.Destroy();
		}

		// destroy the skills panel
		if (skillsPanel != null)
		{
			skillsPanel.Destroy();
		}
	}
}
