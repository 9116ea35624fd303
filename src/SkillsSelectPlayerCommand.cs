/*
 * Player picker for the skills menu. After refreshing player streaks, it shows the roster from the
 * shared definition and waits for a click on a player entry. That click writes the player and its
 * ability into the definition, sets Result.Skill and exits. When the skills tutorial is due, a
 * tutorial panel runs alongside with the back button hidden, and its completion button also exits
 * with Result.Skill. The parent reads result once this command completes.
 */
using System.Collections;
using UnityEngine;

public class SkillsSelectPlayerCommand : TypedBaseCommand<SkillsSelectPlayerCommand>
{
	// panel that tells us how to engage in this behavior.
	private SkillsPlayerSelectPanel selectPanel;
	// one panel to tell someone how to do the skills thing and why they should care.
	private PlayerSkillsFTEPanel skillsFTEPanel;
	private MenuNavCommand.NavHandle navHandle;

	/// <summary>
	/// Defaults to Back, the first enum member, so exiting through the back button reports Back.
	/// </summary>
	public Result result;
	public SkillsCommand.SkillDefinition skillDefinition;

	public enum Result
	{
		Back,
		Skill
	}

	public static SkillsSelectPlayerCommand Create(BaseCommand parent, SkillsCommand.SkillDefinition definition)
	{
		SkillsSelectPlayerCommand command = Create(parent);
		command.skillDefinition = definition;
		
		return command;
	}

	protected override void OnRun()
	{
		CreateHandle();
		StartCoroutine(SelectPlayer());
		if (SkillsLogic.ShouldShowSkillsFTE)
		{
			StartCoroutine(ShowFTE());
		}
	}

	private IEnumerator SelectPlayer()
	{
		// player streaks are required for player bonus ability checkmarks in panel.
		RefreshPlayerStreaksCommand refreshStreaksCommand = Create<RefreshPlayerStreaksCommand>(this);
		yield return StartCoroutine(refreshStreaksCommand.RunAndWait());
		refreshStreaksCommand.Destroy();

		selectPanel = SkillsPlayerSelectPanel.Create();
		// Waits one frame between creating the panel and initializing it.
		yield return 1;
		selectPanel.Init(skillDefinition.role, skillDefinition.allPlayers);
		ClickListener click = selectPanel.CreateClickListener();

		while(true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			// Tab clicks change tabs. Any other target without a PlayerSkillEntrySmall component
			// is ignored.
			if (clickTarget.name.StartsWith("Tab"))
			{
				selectPanel.OnTabChange();
			}
			else
			{
				// deal with the player skill check here:
				PlayerSkillEntrySmall entry = clickTarget.GetComponent<PlayerSkillEntrySmall>();
				if (entry != null)
				{
					skillDefinition.selectedPlayer = entry.Player;
					// Uses the same DeepLinkAbility rule that the parent applies to the tutorial
					// player.
					skillDefinition.selectedAbility = SkillsLogic.DeepLinkAbility(entry.Player);
					result = Result.Skill;
					Exit();
				}
			}
		}
	}

	IEnumerator ShowFTE()
	{
		HideNav();
		skillsFTEPanel = PlayerSkillsFTEPanel.Create();
		skillsFTEPanel.ShowPlayerSelect();

		ClickListener click = skillsFTEPanel.CreateClicklistener();
		while (true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			if (clickTarget == skillsFTEPanel.playerSelectionCompletedButton.gameObject)
			{
				result = Result.Skill;
				Exit();
			}
		}
	}

	private void HandleOnComplete(BaseCommand command)
	{
		command.OnComplete -= HandleOnComplete;
		command.Destroy();
	}

	private void OnBackButton()
	{
		Exit();
	}

	void HideNav()
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;

		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	/// <summary>
	/// OnExit removes the nav handle, and OnDestroy destroys whichever panels were created.
	/// </summary>
	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

	protected override void OnDestroy()
	{
		if (selectPanel != null)
		{
			selectPanel.Destroy();
		}

		if (skillsFTEPanel != null)
		{
			skillsFTEPanel.Destroy();
		}
	}
}
