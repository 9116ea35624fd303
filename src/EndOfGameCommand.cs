/*
 * Sequences the end-of-game screens as child commands: scorecard, rewards, an optional level-up,
 * an optional progress reward, an optional rate-app prompt, then exit. Each child reports through
 * HandleOnComplete, which unhooks and destroys it and picks the next step from its type. A step
 * whose condition fails is skipped, and control moves straight to the next check. A shared nav
 * command supplies the Next button to the scorecard and rewards screens, and its panel is torn
 * down after rewards.
 */
using UnityEngine;

public class EndOfGameCommand : TypedBaseCommand<EndOfGameCommand>
{
	/// <summary>
	/// Created before the scorecard and passed to the scorecard and rewards children. Its panel is
	/// removed once rewards finish.
	/// </summary>
	EndOfGameNavCommand navCommand;
	BackButtonHelper backButtonHelper;

	public EndOfGameCommand()
	{
	}

	public static EndOfGameCommand Create(BaseCommand parent, BackButtonHelper backButtonHelper)
	{
		var c = Create(parent);
		c.backButtonHelper = backButtonHelper;
		return c;
	}

	protected override void OnRun()
	{
		CreateNav();
		Score();
	}

	void CreateNav()
	{
		navCommand = TypedBaseCommand<EndOfGameNavCommand>.Create(this);
		StartCoroutine(navCommand.CreateNavPanel());
	}

	void Score()
	{
		var c = EndOfGameScorecardCommand.Create(this, backButtonHelper, navCommand);
		c.OnComplete += HandleOnComplete;
		c.Run();
	}

	void Rewards()
	{
		var c = EndOfGameRewardsCommand.Create(this, navCommand);
		c.OnComplete += HandleOnComplete;
		c.Run();
	}

	/// <summary>
	/// Level-up runs only if the session recorded a level gain; otherwise control falls through to
	/// the progress-reward check.
	/// </summary>
	void LevelUp()
	{
		if (!ApplicationSession.Instance.hasLeveled)
		{
			ProgressReward();
		}
		else
		{
			var c = TypedBaseCommand<EndOfGameLevelUpCommand>.Create(this);
			c.OnComplete += HandleOnComplete;
			c.Run();
		}
	}

	void ProgressReward()
	{
		if (!UserLogic.UserEarnedProgressReward())
		{
			RateApp();
		}
		else
		{
			var c = TypedBaseCommand<EndOfGameProgressRewardCommand>.Create(this);
			c.OnComplete += HandleOnComplete;
			c.Run();
		}
	}

	void RateApp()
	{
		if (!UserLogic.ShowRateAppPrompt())
		{
			Exit();
		}
		else
		{
			var c = TypedBaseCommand<RateAppCommand>.Create(this);
			c.OnComplete += HandleOnComplete;
			c.Run();
		}
	}

	/// <summary>
	/// Dispatches on the type of the finished command. Any type not listed here, such as the
	/// rate-app command, ends this command.
	/// </summary>
	void HandleOnComplete(BaseCommand command)
	{
		command.OnComplete -= HandleOnComplete;
		command.Destroy();

		if (command is EndOfGameScorecardCommand)
		{
			Rewards();
		}
		else if (command is EndOfGameRewardsCommand)
		{
			StartCoroutine(navCommand.DestroyNavPanel());
			LevelUp();
		}
		else if (command is EndOfGameLevelUpCommand)
		{
			ProgressReward();
		}
		else if (command is EndOfGameProgressRewardCommand)
		{
			RateApp();
		}
		else
		{
			Exit();
		}
	}

	protected override void OnDestroy()
	{
		if (navCommand != null)
		{
			navCommand.Destroy();
		}
	}
}
