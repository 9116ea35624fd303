/*
 * Team overview screen that shows the active user's team name, level progress and record, the
 * upgrade and skills state, and runs the first-time tutorial steps that lock every button but one.
 * CreateClickListener must run before PackFTE, SkillsFTE or their End calls, because those lock
 * and unlock buttons through the listener it stores in c. Init reads everything from
 * ApplicationSession's active user and from UserLogic and SkillsLogic, so calling it again
 * refreshes the screen after those change. Both tooltip kinds share one UIPlayTween, and its tween
 * group is switched before each play.
 */
#pragma warning disable 0414

using UnityEngine;

using System;
using System.Collections.Generic;

using Beebyte.Obfuscator;

using Baseball.DAO.Results;

public class TeamManagementPanel : BasePanel
{
	#region Public Scene References

	// stuff in here is intended to be public
	// if you need to add a reference through the editor, do it here
	// if you need a public getter/setter or member function, do it at the very bottom

	[Header("Buttons")]
	public UIButton lineupButton;
	public UIButton trainingButton;
	public UIButton combineButton;
	public UIButton editTeamButton;
	public UIButton historyButton;
	public UIButton skillsButton;

	[Header("Labels")]
	public UILabel teamLocation;
	public UILabel teamName;
	public UILabel teamLevel;
	public UILabel lowerBounds;
	public UILabel upperBounds;
	public UILabel winPercentage;
	public UILabel last10;
	public UILabel streak;
	public UILabel skillsCount;
	public UILabel tooltipLabel;
	public UILabel tooltipHelperLabel;

	[Header("Sections")]
	public GameObject upgradeLockedOverlay;
	public GameObject upgradeIndicator;
	public GameObject skillsIndicator;
	public GameObject skillsDisabledOverlay;

	[Header("Misc")]
	public UIProgressBar levelProgress;
	public TrainingCardCount trainingCardCount;
	public TeamLogoTexture teamLogoTexture;

	[Header("FTE")]
	public GameObject packFTE;
	public GameObject skillsFTE;

	[Header("Tweens")] 
	public UIPlayTween playTween;

	/// <summary>
	/// ShowTooltip plays tooltipTweenGroup forward and HideTooltip plays it backward; ShowHelperTip
	/// only plays tooltipHelperTweenGroup forward.
	/// </summary>
	public int tooltipTweenGroup = 11;
	public int tooltipHideTweenGroup = 52;
	public int tooltipHelperTweenGroup = 101;
	#endregion

	#region Private Data

	/// <summary>
	/// Built by CreateClickListener with the six panel buttons attached, and null until that call;
	/// LockButtons and UnlockUI rely on it.
	/// </summary>
	private ClickListener c;

	#endregion

	#region Public Interface

	public static TeamManagementPanel Create()
	{
		return PanelHelper.Create<TeamManagementPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	/// <summary>
	/// Instantiates the click listener. Details to be set in Awake()
	/// </summary>
	/// <returns>The click listener.</returns>
	public ClickListener CreateClickListener()
	{
		c = new ClickListener();

		c.Attach(lineupButton);
		c.Attach(trainingButton);
		c.Attach(combineButton);
		c.Attach(editTeamButton);
		c.Attach(historyButton);
		c.Attach(skillsButton);

		return c;
	}

	private void Awake()
	{
		// This is set in Awake rather than Init, so the history button is disabled from the start
		// and Init never turns it back on.
		historyButton.isEnabled = false;
	}

	public void Init()
	{
		SetLabels();

		teamLogoTexture.sku = ApplicationSession.Instance.activeUser.team.logoSku;

		InitTrainingCardCount();

		// The overlay covers the upgrade option while it is locked, so it is shown exactly when
		// UpgradeUnlocked is false.
		upgradeLockedOverlay.SetActive(!UserLogic.UpgradeUnlocked);
		RefreshUpgradeIndicator();

		// The upgrade tooltip pops up on every Init call while an upgrade is available.
		if (UserLogic.UpgradeNowAvailable)
		{
			ShowTooltip(StringTable.GetExpandedString("fte.tooltip.upgrade"));
		}

		InitSkills();
	}

	public void ShowTooltip(string message)
	{
		// The text is upper-cased before display, so "Train now" shows as "TRAIN NOW".
		tooltipLabel.text = message.ToUpper();
		// The group must be set before Play because playTween is shared by both tooltip kinds.
		playTween.tweenGroup = tooltipTweenGroup;
		playTween.Play(true);
	}

	public void ShowHelperTip(string message)
	{
		tooltipHelperLabel.text = message.ToUpper();
		playTween.tweenGroup = tooltipHelperTweenGroup;
		playTween.Play(true);
	}

	public void HideTooltip()
	{
		playTween.tweenGroup = tooltipTweenGroup;
		// This reverses only the main tooltip group; a helper tip shown by ShowHelperTip is not
		// hidden here.
		playTween.Play(false);
	}

	public void UpgradeLockedTooltip()
	{
		ShowHelperTip(StringTable.GetExpandedString("fte.tooltip.upgrade.help"));
	}

	public void SkillsLockedTooltip()
	{
		ShowHelperTip(StringTable.GetExpandedString("fte.tooltip.skills.help"));
	}

	public void RefreshUpgradeIndicator()
	{
		upgradeIndicator.SetActive(UserLogic.UpgradeNowAvailable);
	}
	#endregion

	#region FTE

	public void PackFTE()
	{
		// Only the training button stays enabled, so the tutorial can proceed through it alone.
		List<UIButton> buttons = new List<UIButton> { trainingButton };
		LockButtons(buttons);

		packFTE.SetActive(true);
		ShowTooltip(StringTable.GetExpandedString("fte.tooltip.training"));
	}

	public void EndPackFTE()
	{
		packFTE.SetActive(false);

		// Buttons are re-enabled through the listener, then the tooltip shown by PackFTE is played
		// in reverse.
		UnlockUI();
		HideTooltip();
	}

	public void SkillsFTE()
	{
		List<UIButton> buttons = new List<UIButton> { skillsButton };
		LockButtons(buttons);

		skillsFTE.SetActive(true);
		ShowTooltip(StringTable.GetExpandedString("fte.tooltip.skills"));
	}

	public void EndSkillsFTE()
	{
		skillsFTE.SetActive(false);

		UnlockUI();
		HideTooltip();
	}
	#endregion

	#region Skills

	private void InitSkills()
	{
		int amount = SkillsLogic.SkillsAvailableCount;

		// For example, 3 available skills shows "3" and turns the indicator on, while 0 shows "0"
		// and hides it.
		skillsCount.text = amount.ToString();
		skillsIndicator.SetActive(amount > 0);

		skillsDisabledOverlay.SetActive(SkillsLogic.ShouldLockSkills);
	}

	#endregion

	#region Utils

	private void SetLabels()
	{
		TeamResult team = ApplicationSession.Instance.activeUser.team;
		
		teamLocation.text = team.location.ToUpper();
		teamName.text = team.name.ToUpper();
		teamLevel.text = team.level.ToString();

		lowerBounds.text = team.xpEarnedThisLevel.ToString();
		upperBounds.text = team.xpTotalThisLevel.ToString();
		// levelFraction is a double on the team result, and the progress bar takes a float.
		levelProgress.value = (float) team.levelFraction;

		// UserLogic formats all three record strings from the same stats object.
		winPercentage.text = UserLogic.WinPercentage(team.stats);
		streak.text = UserLogic.TeamStreak(team.stats);
		last10.text = UserLogic.LastTenGames(team.stats);
	}
	#endregion

	#region UI Buttons

	private void UnlockUI()
	{
		c.EnableAllButtons(true);
	}

	private void LockButtons(List<UIButton> listOfActiveButtons, bool enableXp = false)
	{
		// Every attached button is disabled first, then only the listed ones are re-enabled; a
		// list holding just skillsButton leaves it the only clickable button.
		c.EnableAllButtons(false);

		// The caller's list is copied, so the listener works on its own list instance.
		List<UIButton> buttonsToEnable = new List<UIButton>(listOfActiveButtons);

		c.EnableButtonsInList(buttonsToEnable, true);
	}

	#endregion

	#region Training Card Count

	private void InitTrainingCardCount()
	{
		// Unity's truth test on objects makes this reference optional: when it is unassigned in
		// the editor, the card count is skipped.
		if (trainingCardCount)
		{
			trainingCardCount.Init(TrainingCardCount.Mode.AllCards);
		}
	}
	#endregion
}
