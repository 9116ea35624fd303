/*
 * Shows a panel that asks the player to pick pitcher or batter and reports the pick through
 * result, which stays None if the player leaves with the back button. OnRun registers a nav
 * handle, with or without the streak timer, and starts the click loop. When a skill definition was
 * given, it also hides the back button and shows the skills tutorial panel. The click loop sets up
 * the training and combine tutorials according to stored story progress and the parent command.
 * Exit removes the nav handle, and destroy resets the combine tutorial panel and destroys the
 * panels it created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class PlayerChoiceCommand : TypedBaseCommand<PlayerChoiceCommand>
{
	public enum Result
	{
		None,
		Pitcher,
		Batter
	}
	public enum Choice
	{
		Training,
		Roster,
		Combine,
		Skills,
		None
	}
	
	public Result result { get; private set; }
	
	private PlayerChoicePanel 		playerChoicePanel;
	private PlayerSkillsFTEPanel	playerSkillsFTEPanel;
	private Choice					choice;
	private SkillsCommand.SkillDefinition skillDefinition;
	private bool					showStreakTimer = true;

	public CombineFTEPanel ftePanel { get; set; }

	private	MenuNavCommand.NavHandle navHandle;

	public static PlayerChoiceCommand Create(BaseCommand parent, Choice choice)
	{
		PlayerChoiceCommand command = TypedBaseCommand<PlayerChoiceCommand>.Create(parent);
		command.choice = choice;

		return command;
	}
	
	public static PlayerChoiceCommand CreateWithoutStreakTimer(BaseCommand parent, Choice choice)
	{
		PlayerChoiceCommand command = TypedBaseCommand<PlayerChoiceCommand>.Create(parent);
		command.choice = choice;
		command.showStreakTimer = false;
		
		return command;
	}

	public static PlayerChoiceCommand CreateForFTE(BaseCommand parent, Choice choice, SkillsCommand.SkillDefinition skillDefinition)
	{
		// Built on Create, so choice is set the same way. The skill definition then makes OnRun
		// show the skills tutorial, and the streak timer stays off.
		PlayerChoiceCommand command = Create(parent, choice);

		command.skillDefinition = skillDefinition;

		command.showStreakTimer = false;
		
		return command;
	}


	protected override void OnRun ()
	{
		CreateHandle();
		
		// A started coroutine runs synchronously up to its first yield, so playerChoicePanel
		// already exists when ShowFTE below uses it.
		StartCoroutine(RunChoicePanel());

		if ( skillDefinition != null )
		{
			HideNav();

			ShowFTE();
		}
	}
	
	private IEnumerator RunChoicePanel()
	{
		playerChoicePanel = PlayerChoicePanel.Create();
		playerChoicePanel.Init(choice);
		
		result	= Result.None;
		
		ClickListener click = playerChoicePanel.CreateClicklistener();
		
		DetermineFTE();

		while ( true )
		{
			yield return StartCoroutine(click);
			
			GameObject clickTarget = click.Pop();
			
			// Clicks on anything other than the two buttons fall through, and the loop waits for
			// the next click.
			switch (clickTarget.name)
			{
				case "LeftButton":
					result = Result.Pitcher;

					Exit ();
					yield break;
				case "RightButton":
					result = Result.Batter;
					
					Exit ();
					yield break;
			}
		}
	}

	private void ShowFTE()
	{
		playerSkillsFTEPanel = PlayerSkillsFTEPanel.Create();
		playerSkillsFTEPanel.ShowChoice(skillDefinition.role);

		playerChoicePanel.SkillsFTE(skillDefinition.role);
	}

	private void DetermineFTE()
	{
		// While the training key is absent, the training tutorial runs only under a
		// TrainingCommand parent. With any other parent the method returns early and skips the
		// combine check as well.
		if ( !StoryProgressHelper.HasKey(StoryProgressKeys.trainingFTE) )
		{
			if ( !(parent is TrainingCommand) )
				return;

			navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
			MenuNavCommand.Instance.UpdateHandle(navHandle);

			playerChoicePanel.TrainingFTE();
		}

		// This branch dereferences ftePanel, so a caller using Choice.Combine must set it before
		// running. Existing users get their variant with the back button unchanged, and new users
		// also get the back button hidden.
		if ( 	choice == Choice.Combine &&
		     	!StoryProgressHelper.GetBool(StoryProgressKeys.combineFTE)  )
		{
			if ( StoryProgressHelper.GetBool(StoryProgressKeys.existingUsersCombineFTE)  )
			{
				ftePanel.SelectPlayerTypeExistingUser(true);
			}
			else
			{
				ftePanel.SelectPlayerType(true);

				navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
				MenuNavCommand.Instance.UpdateHandle(navHandle);
			}
		}
	}

	private void HideNav()
	{
		navHandle.backButtonState 	= MenuNavCommand.ButtonState.Hidden;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	private void OnBackButton()
	{
		Exit();
	}
	
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack	= OnBackButton;
		
		// Each template takes the handle and returns one, and the returned value is what gets
		// registered.
		navHandle	= MenuNavCommand.TemplateAllowBackOnly(navHandle);
		if (showStreakTimer)
			navHandle 	= MenuNavCommand.TemplateStreakTimer(navHandle);
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		
		base.OnExit();
	}
	
	protected override void OnDestroy()
	{
		// Turns off both combine tutorial selections this command may have switched on.
		if ( ftePanel != null )
		{
			ftePanel.SelectPlayerType(false);
			ftePanel.SelectPlayerTypeExistingUser(false);
		}

		if ( playerChoicePanel != null )
		{
			playerChoicePanel.Destroy();
		}

		if ( playerSkillsFTEPanel != null )
		{
			playerSkillsFTEPanel.Destroy();
		}
	}
}
