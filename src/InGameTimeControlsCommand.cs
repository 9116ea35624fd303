/*
 * Runs the in-game time controls: a button that cycles the simulation speed and a pause button
 * that drives a small pause state machine. Each speed change is applied to the game session, this
 * panel and the simulation panel together. Outside code reads WantsPause and PauseRequested and
 * moves the state on through CallTimeout, AllowTimeout and BreakUpHuddle. This class itself only
 * assigns Playing, WantToWaitForPause and Paused.
 */
using System;
using UnityEngine;
using System.Collections;

public class InGameTimeControlsCommand : TypedBaseCommand<InGameTimeControlsCommand>
{
	public enum PauseState
	{
		Playing,
		WaitingToAllowPause,
		WantToWaitForPause,
		Paused,
	}

	public enum PauseRequest
	{
		Bench,
		AwayTeam,
		HomeTeam,
	}

	public PauseState pauseState;
	public PauseRequest PauseRequested;
	/// <summary>
	/// Starts as an empty delegate so invoking it with no subscribers does not throw.
	/// </summary>
	public System.Action OnBreakHuddle = delegate{};

	InGameTimeControlsPanel 	timeControlsPanel;
	InGameSimulationPanel 		simPanel;
	GameSession 				gameSession;
	ClickListener				click;
	int 						currentSimSpeed;

	#region PUBLIC

	public bool                 WantsPause     { get; private set; }

	public static InGameTimeControlsCommand Create(BaseCommand parent, InGameSimulationPanel simPanel)
	{
		InGameTimeControlsCommand command = TypedBaseCommand<InGameTimeControlsCommand>.Create(parent);
		command.gameSession = ApplicationSession.Instance.activeGameSession;
		command.simPanel 	= simPanel;

		command.WantsPause = false;
		return command;
	}

	protected override IEnumerator RunInternal()
	{
		// The stored speed is applied to all three targets without being saved or logged, unlike a
		// change made through SetSpeed.
		currentSimSpeed = (int)UserLogic.GetSimSpeed();
		
		// Create the time controls panel.
		this.timeControlsPanel = InGameTimeControlsPanel.Create();
		this.simPanel.OnTeamChange	+= this.timeControlsPanel.OnTeamChange;
		
		// Create the click listeners for buttons.
		this.click = this.timeControlsPanel.CreateClickListener();
		
		// Display current speed setting on control panel...
		gameSession.SetSimSpeed(currentSimSpeed);
		timeControlsPanel.SetSpeed(currentSimSpeed);
		simPanel.SetSpeed(currentSimSpeed);

		while (true)
		{
			yield return StartCoroutine(this.click);
			
			GameObject clickTarget = this.click.Pop();
			switch (clickTarget.name)
			{
				case "ButtonPause":		RequestPause();								break;					
				case "ButtonSpeed":
					// Speeds cycle 1, 2, 3 and wrap, so a press at 3 gives 4, which resets to 1.
					currentSimSpeed++;
					if (currentSimSpeed > 3)
					{
						currentSimSpeed = 1;
					}

					SetSpeed(currentSimSpeed);

				break;
			}
		}
	}
							  
	public void CallTimeout()
	{
		// Entering the timeout clears WantsPause, so the pending request is consumed once the
		// pause begins.
		WantsPause	= false;
		pauseState	= PauseState.Paused;
		timeControlsPanel.StartTimeout();
	}

	public void BreakUpHuddle()
	{
		PauseRequested = PauseRequest.Bench;
		timeControlsPanel.BreakHuddle();
		pauseState = PauseState.Playing;
	}

	public void AllowTimeout()
	{
		pauseState = PauseState.Playing;
	}

	public void RequestTimeout(PauseRequest pauseRequest)
	{
		timeControlsPanel.RequestTimeout();
		PauseRequested = pauseRequest;
		WantsPause	= true;
	}

	public void HideSpeedControls()
	{
		timeControlsPanel.HideSpeedControls();
	}
	
	protected override void OnLockInput()
	{
		click.EnableAllButtons(false);
	}
	
	protected override void OnUnlockInput()
	{
		click.EnableAllButtons(true);
	}
	#endregion

	#region PRIVATE

	private void SetSpeed( int currentSimSpeed )
	{
		gameSession.SetSimSpeed(currentSimSpeed);
		timeControlsPanel.SetSpeed(currentSimSpeed);
		simPanel.SetSpeed(currentSimSpeed);

		// The new speed is also stored on the application session as a SimSpeeds value, and then
		// the change is logged.
		ApplicationSession.Instance.SimSpeed = (GameSession.SimSpeeds)currentSimSpeed;

		//Log Play Speed Changed
		EventLogic.LogSpeedChanged();		
	}

	private void RequestPause()
	{
		// Playing raises a bench timeout request at once, WaitingToAllowPause defers it until the
		// state changes, and in WantToWaitForPause or Paused a press breaks the huddle instead.
		if (pauseState == PauseState.Playing)
		{
			RequestTimeout(PauseRequest.Bench);
		}
		else if (pauseState == PauseState.WaitingToAllowPause)
		{
			StartCoroutine(WaitTheRequestTimeout());
		}
		else
		{
			OnBreakHuddle();
		}
	}

	private IEnumerator WaitTheRequestTimeout()
	{
		pauseState = PauseState.WantToWaitForPause;
		timeControlsPanel.RequestTimeout();
		// Waits frame by frame until outside code moves the state off WantToWaitForPause, for
		// example through AllowTimeout, then raises the bench request.
		while (pauseState == PauseState.WantToWaitForPause)
		{
			yield return null;
		}
		RequestTimeout(PauseRequest.Bench);
	}

	protected override void OnSuspend()
	{
		if (this.timeControlsPanel != null)
		{
			this.timeControlsPanel.Hide(true);
		}
	}
			  
	protected override void OnResume()
	{
		if (this.timeControlsPanel != null)
		{
			this.timeControlsPanel.Hide(false);
		}
	}

	protected override void OnDestroy()
	{
		if (this.timeControlsPanel != null)
		{
			this.simPanel.OnTeamChange	-= this.timeControlsPanel.OnTeamChange;
			this.timeControlsPanel.Destroy();
		}
	}

	/// <summary>
	/// Unity calls this when the application is paused or resumed.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		//configure time controls
		if (!isPaused)
		{
			// On resume, a game that is not already paused gets a pause-button press on the
			// player's behalf.
			if (this.pauseState != PauseState.Paused)
			{
				RequestPause();
			}
		}
	}
	#endregion
}
