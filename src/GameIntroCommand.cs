/*
 * Runs the first-time intro. It fades the title panel if one was given, runs swing training with a
 * new batting intro panel, logs completion, resets a message flag and hides the backdrop. If
 * training asks for registration, it runs registration as well. result is set to Ok before the
 * registration check. It becomes FirstTime only when registration succeeds, so a failed
 * registration still reports Ok.
 */
using UnityEngine;
using System.Collections;

public class GameIntroCommand : TypedBaseCommand<GameIntroCommand>
{
	public enum Result
	{
		Failed,
		FirstTime,
		Ok
	}

	private BackdropPanel backdropPanel;
	private TitlePanel titlePanel;
	private FTEBattingIntroPanel battingIntroPanel;

	public Result result { get; private set; }

	public static GameIntroCommand Create(BaseCommand parent, BackdropPanel backdropPanel)
	{
		GameIntroCommand cmd = Create(parent);
		cmd.backdropPanel = backdropPanel;
		return cmd;
	}

	public static GameIntroCommand Create(BaseCommand parent, BackdropPanel backdropPanel, TitlePanel titlePanel)
	{
		GameIntroCommand cmd = Create(parent);
		cmd.backdropPanel = backdropPanel;
		cmd.titlePanel = titlePanel;
		return cmd;
	}
	
	protected override IEnumerator RunInternal()
	{
		EventLogic.LogAppLaunchStartSwingTraining();
		
		// titlePanel is null when the two-argument Create overload was used. The fade is skipped
		// when there is no title panel.
		if (titlePanel != null)
		{
			yield return StartCoroutine(titlePanel.FadeOut());
		}

		battingIntroPanel = FTEBattingIntroPanel.Create();
		// titlePanel is passed on even when it is null.
		SwingTrainingCommand swingTrainingCommand = SwingTrainingCommand.Create(this, titlePanel, backdropPanel, battingIntroPanel);
		yield return StartCoroutine(swingTrainingCommand.RunAndWait());
		swingTrainingCommand.Destroy();

		EventLogic.LogAppLaunchCompletedSwingTraining();
		AdjustLogic.TrackEvent(AdjustEventId.SwingTrainingComplete);

		// Resets the shown flag to 0.
		PlayerPrefs.SetInt("player.uptobatmessage.shown", 0);
		
		backdropPanel.Hide(false);

		result = Result.Ok;
		if(swingTrainingCommand.result == SwingTrainingCommand.Result.Register)
		{
			RegistrationCommand registrationCommand = RegistrationCommand.Create(this);
			yield return StartCoroutine(registrationCommand.RunAndWait());
			registrationCommand.Destroy();
			if(registrationCommand.result != RegistrationCommand.Result.Ok)
			{
				Debug.LogError("REGISTRATION FAILED");
				yield break;
			}
			result = Result.FirstTime;
		}
	}

	private void Log(string message)
	{
	}
	
	protected override void OnDestroy()
	{
		// Destroys the panel created in RunInternal, if the run got that far.
		if (battingIntroPanel != null)
		{
			battingIntroPanel.Destroy();
		}
	}
}
