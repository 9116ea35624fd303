/*
 * Top-level skills menu that chains child commands through one completion callback. OnRun picks
 * the entry point: a deep link with a player goes straight to skill selection, the tutorial path
 * preselects a designated player and opens role choice for it, and otherwise plain role choice
 * opens. HandleOnComplete destroys the finished child and decides the next step from the type of
 * activeCommand. Role choice leads to the player list, or exits on None. The player list leads to
 * skill selection on Skill and back to role choice otherwise. Skill selection returns to the
 * player list.
 */
using System;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class SkillsCommand : TypedBaseCommand<SkillsCommand>
{
	/// <summary>
	/// The child that is running now. HandleOnComplete branches on its type, and OnDestroy destroys
	/// it.
	/// </summary>
	private BaseCommand activeCommand;
	private PlayerChoiceCommand playerChoiceCommand;
	private MenuNavCommand.NavHandle navHandle;

	// gets set from a skill token from push notification
	private SkillDeepLink deepLink;
	
	/// <summary>
	/// One instance is handed to every child, so the role, player and ability chosen at one step
	/// carry into the next.
	/// </summary>
	private SkillDefinition skillDefinition = new SkillDefinition();

	[Serializable]
	public class SkillDefinition
	{
		public PlayerRole role;
		public PlayerResult selectedPlayer;
		public List<PlayerResult> allPlayers = new List<PlayerResult>();
		public BuffEffectType selectedBuffType;
		public int buffLevel;
		public PlayerAbilityId selectedAbility;
		public SkillTreeIconEntryLarge selectedEntry;
	}

	public static SkillsCommand CreateWithDeepLink(BaseCommand parent, SkillDeepLink deepLink)
	{
		SkillsCommand instance = Create(parent);
		instance.deepLink = deepLink;
		return instance;
	}

	protected override void OnRun()
	{
		CreateHandle();

		if (deepLink != null)
		{
			SwitchToDeepLink(deepLink);
		}
		else if (SkillsLogic.ShouldShowSkillsFTE)
		{
			SelectFTEPlayer();
			ChooseTypeUsingDesignatedPlayer();
		}
		else
		{
			ChooseType();
		}
	}

	/// <summary>
	/// Fills player, role and ability before ChooseTypeUsingDesignatedPlayer hands the definition
	/// to the choice command.
	/// </summary>
	private void SelectFTEPlayer()
	{
		PlayerResult player = SkillsLogic.SkillFTEPlayer();
		skillDefinition.selectedPlayer = player;
		skillDefinition.role = player.role;
		skillDefinition.selectedAbility = SkillsLogic.DeepLinkAbility(player);
	}

	#region Deep Linking

	// we make a pseudo menu state here,
	// jump straight to whatever skill we want from a push deep link
	public void SwitchToDeepLink(SkillDeepLink deepLink)
	{
		// if no player, fallback to main skills screen
		if (deepLink.player == null)
		{
			ChooseType();
			return;
		}

		skillDefinition.selectedPlayer = deepLink.player;
		skillDefinition.selectedAbility = deepLink.abilityId;

		// Any role other than Batter is treated as Pitcher.
		if (deepLink.player.role == PlayerRole.Batter)
		{
			skillDefinition.role = PlayerRole.Batter;
		}
		else
		{
			skillDefinition.role = PlayerRole.Pitcher;
		}
		SkillSelect();
	}

	#endregion
	#region Level Flow

	private void ChooseType()
	{
		playerChoiceCommand = PlayerChoiceCommand.CreateWithoutStreakTimer(this, PlayerChoiceCommand.Choice.Skills);
		playerChoiceCommand.OnComplete += HandleOnComplete;
		activeCommand = playerChoiceCommand;
		playerChoiceCommand.Run();
	}

	private void ChooseTypeUsingDesignatedPlayer()
	{
		playerChoiceCommand = PlayerChoiceCommand.CreateForFTE(this, PlayerChoiceCommand.Choice.Skills, skillDefinition);
		playerChoiceCommand.OnComplete += HandleOnComplete;
		activeCommand = playerChoiceCommand;
		playerChoiceCommand.Run();
	}

	private void SkillSelect()
	{

		SkillSelectCommand newCommand = SkillSelectCommand.Create(this, skillDefinition);
		newCommand.OnComplete += HandleOnComplete;
		activeCommand = newCommand;
		newCommand.Run();
	}

	#endregion

	#region Command Callback

	/// <summary>
	/// Unsubscribes and destroys the finished child before starting the next one. A choice result
	/// other than Pitcher, Batter or None keeps the previous role and still opens the player list.
	/// </summary>
	private void HandleOnComplete(BaseCommand command)
	{
		command.OnComplete -= HandleOnComplete;
		command.Destroy();

		if (activeCommand is PlayerChoiceCommand)
		{
			PlayerChoiceCommand command1 = activeCommand as PlayerChoiceCommand;
			command1.OnComplete -= HandleOnComplete;

			// normal menu pathway
			// role selected, most of this menu will be set from this type
			if (command1.result == PlayerChoiceCommand.Result.Pitcher)
			{
				skillDefinition.role = PlayerRole.Pitcher;
			}
			else if (command1.result == PlayerChoiceCommand.Result.Batter)
			{
				skillDefinition.role = PlayerRole.Batter;
			}
			else if (command1.result == PlayerChoiceCommand.Result.None)
			{
				Exit();
				return;
			}

			Skills();
		}
		else if (activeCommand is SkillsSelectPlayerCommand)
		{
			SkillsSelectPlayerCommand selectPlayerCommand = command as SkillsSelectPlayerCommand;
			if (selectPlayerCommand.result == SkillsSelectPlayerCommand.Result.Skill)
			{
				SkillSelect();
				return;
			}
			// Back, or any other result except Skill, returns to role choice.
			ChooseType();
		}
		else if (activeCommand is SkillSelectCommand)
		{
			SkillSelectCommand command1 = activeCommand as SkillSelectCommand;
			command1.OnComplete -= HandleOnComplete;
			Skills();
		}
	}

	/// <summary>
	/// Loads the roster for the chosen role: batters for Batter, pitchers for any other role.
	/// </summary>
	private void Skills()
	{
		if (skillDefinition.role == PlayerRole.Batter)
		{
			skillDefinition.allPlayers = RosterLogic.AllBatters;
		}
		else
		{
			skillDefinition.allPlayers = RosterLogic.AllPitchers;
		}
		SkillsSelectPlayerCommand newCommand = SkillsSelectPlayerCommand.Create(this, skillDefinition);
		newCommand.OnComplete += HandleOnComplete;
		activeCommand = newCommand;
		newCommand.Run();
	}

	#endregion

	#region Nav Callback stuff

	private void OnBackButton()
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
		navHandle.streakTimerState = MenuNavCommand.ObjectState.Hidden;

		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	/// <summary>
	/// Only the current child is destroyed here, because HandleOnComplete already destroyed the
	/// earlier ones.
	/// </summary>
	protected override void OnDestroy()
	{
		if (activeCommand != null)
		{
			activeCommand.Destroy();
		}
	}

	#endregion
}
