/*
 * Runs the batting tutorial. After loading and preparing the field and fading out the panels it
 * was given, it loops forever through one guided swing followed by up to three unguided swings,
 * each run as a child BattingPracticeCommand. A Menu coroutine listens for skip and have-account
 * clicks throughout, and the completion panel's Next button also leaves. All three routes go
 * through Exit(Result), which records the result and restores camera culling and title music. Coin
 * flair is shown at most once per kind, tracked by two flags that the no-coin factory presets.
 */
using UnityEngine;
using System.Collections;

public class SwingTrainingCommand : TypedBaseCommand<SwingTrainingCommand>
{
	public System.Action OnReady = () => {};
	public enum Result { Auth, Register }
	public Result result { get; private set; }

	/// <summary>
	/// Counts unguided swings that were not hits; reaching 3 sends the flow back to a guided swing.
	/// GuidedBatting and CompleteFTE both reset it to 0.
	/// </summary>
	private int timesTriedToBat = 0;
	private bool guidedHitCoinsAwarded;
	private bool firstHitCoinsAwarded;
	/// <summary>
	/// Stays false until the first guided swing ends, so that swing never opens the completion
	/// panel; later guided swings, which are reached only after three unguided misses, always do.
	/// </summary>
	private bool askForCompletionAfterGuidedHit;

	private PitchTrajectory pitchTrajectory;
    private FTESwingResult swingResult;
	private SwingTrainingMode mode;
	private BackdropPanel backdropPanel;
	private TitlePanel titlePanel;
    private FTESwingTrainingPanel swingTrainingPanel;
	private FTEMessagePanel fteMessagePanel;
	private FTEBattingIntroPanel fteBattingIntroPanel;
    private FTESwingTrainingMenuPanel fteMenuPanel;
    private FTECompletePanel fteCompletePanel;
    private MenuNavCommand.NavHandle navHandle;
    private BaseCommand activeCommand;

    public static SwingTrainingCommand Create(BaseCommand parent, TitlePanel titlePanel, BackdropPanel backdrop, FTEBattingIntroPanel battingIntroPanel)
    {
        var command = Create(parent);
        command.titlePanel = titlePanel;
		command.backdropPanel = backdrop;
		command.fteBattingIntroPanel = battingIntroPanel;
		command.mode = SwingTrainingMode.FTE;
        return command;
	}

	/// <summary>
	/// Both coin flags start true, so no flair is ever shown. With no title or intro panel set,
	/// MainFlow skips those fades and the intro wait.
	/// </summary>
	public static SwingTrainingCommand CreateNoCoinAwards(BaseCommand parent, BackdropPanel backdrop)
	{
		var command = Create(parent);
		command.firstHitCoinsAwarded = true;
		command.guidedHitCoinsAwarded = true;
		command.mode = SwingTrainingMode.OptionsMenu;
		command.backdropPanel = backdrop;
		return command;
	}

	protected override void OnRun()
	{
        CreateHandle();

		if(MusicCommand.Instance != null)
		{
			MusicCommand.Instance.StopMusic();
		}
        StartCoroutine(MainFlow());
    }

	private IEnumerator MainFlow()
	{
        CameraHelper.Instance.ToggleUICameraCulling(true);

		// Load render objects and randomize their appearances.
		LoadRenderObjectsCommand lroc = LoadRenderObjectsCommand.Create(this);
		yield return StartCoroutine(lroc.RunAndWait());
		lroc.Destroy();
		RenderObjectController.instance.PrepareBatting();
		RenderObjectController.instance.RandomizePlayerAppearances();

		// Move to the background and transition.
        if (titlePanel != null)
		{
            yield return StartCoroutine(titlePanel.FadeOut());
		}

		if(backdropPanel != null)
		{
			backdropPanel.Hide(true);
		}
		
		if(fteBattingIntroPanel != null)
		{
			fteBattingIntroPanel.Hide(true);
		}
        
		swingTrainingPanel = FTESwingTrainingPanel.Create();
		if (mode == SwingTrainingMode.FTE)
		{
			yield return StartCoroutine(swingTrainingPanel.WaitForIntro());
		}
		swingTrainingPanel.ReleaseFullScreenCollider();
        // Menu creates fteMenuPanel before its first yield, and StartCoroutine runs a coroutine up
        // to its first yield immediately, so the panel already exists when it is passed to the
        // aim-drag command below.
        StartCoroutine(Menu());

		fteMessagePanel = FTEMessagePanel.Create();	
				
		FTEAimDragCommand fteAimDragCommand = null;
		if(mode == SwingTrainingMode.FTE)
		{
			fteAimDragCommand = FTEAimDragCommand.Create(this, fteMenuPanel, fteMessagePanel);
		}
		else
		{
			fteAimDragCommand = FTEAimDragCommand.CreateWithoutRewards(this, fteMenuPanel, fteMessagePanel);
		}

        // Tracked so OnExit can destroy the running child if the player skips or logs in mid-step.
        activeCommand = fteAimDragCommand;
		yield return StartCoroutine(fteAimDragCommand.RunAndWait());
		fteAimDragCommand.Destroy();
        activeCommand = null;
		fteMenuPanel.Hide(true);

        bool firstGuidedSwing = true;
		// Only Exit ends this loop. Example: a guided swing, then three unguided misses, then back
		// here for a guided swing whose end now opens the completion panel.
		while (true)
        {
            fteMessagePanel.SetAndShowMessage(StringTable.GetExpandedString(firstGuidedSwing ? "fte.guidedFirstSwing" : "fte.guidedConsecutiveSwing"));
			yield return new WaitForSeconds(4f);
            yield return StartCoroutine(GuidedBatting());

            firstGuidedSwing = false;

			if (!guidedHitCoinsAwarded) {
				guidedHitCoinsAwarded = true;
				yield return StartCoroutine(fteMessagePanel.ShowFlair());
			}

			if (askForCompletionAfterGuidedHit) {
				yield return StartCoroutine(CompleteFTE());
			}
			askForCompletionAfterGuidedHit = true;

			RenderObjectController.instance.jumbotronController.TurnScreenOff();
			fteMessagePanel.SetAndShowMessage(StringTable.GetExpandedString("fte.noHelp"));
			
			yield return new WaitForSeconds(4f);

			fteMessagePanel.HideMessage();

			// A hit runs CompleteFTE, which resets the counter, so choosing to keep practicing
			// continues the unguided swings; only three non-hits in a row leave this loop.
			while(timesTriedToBat < 3)
			{                
                yield return StartCoroutine(UnguidedBatting());
                RenderObjectController.instance.jumbotronController.TurnScreenOff();
			}
		} 
	}

    /// <summary>
    /// Runs beside MainFlow for the command's lifetime. Login runs in its own coroutine so this
    /// loop keeps handling clicks, and a failed login leaves the tutorial running.
    /// </summary>
    private IEnumerator Menu()
    {
        fteMenuPanel = FTESwingTrainingMenuPanel.Create(mode);
        var click = fteMenuPanel.CreateClicklistener();
        while (true)
        {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();
            if (clickTarget == fteMenuPanel.skipButton.gameObject)
            {
                Exit(Result.Register);
            }
            if (clickTarget == fteMenuPanel.haveAccountButton.gameObject)
            {
                StartCoroutine(AuthPlayer());
            }
        }
    }

	private IEnumerator AuthPlayer()
	{
		LoginCommand loginCommand = LoginCommand.Create(this);
		yield return StartCoroutine(loginCommand.RunAndWait());
		loginCommand.Destroy();
		if (loginCommand.result == LoginCommand.Result.Ok)
		{
			Exit(Result.Auth);
		}
	}

    /// <summary>
    /// Any outcome not listed maps to an empty string, which BattingFeedbackMessage still displays.
    /// </summary>
    private string GetPitchOutcomeMessage(FTESwingResult swingResult)
	{
		switch (swingResult)
		{
			case FTESwingResult.Hit:
				return StringTable.GetExpandedString("fte.batting.good");
			case FTESwingResult.NoSwing:
			return StringTable.GetExpandedString("fte.batting.norelease");
			case FTESwingResult.QuickRelease:
			return StringTable.GetExpandedString("fte.batting.quickRelease");
            case FTESwingResult.Early:
				return StringTable.GetExpandedString("fte.batting.early");
            case FTESwingResult.Late:
				return StringTable.GetExpandedString("fte.batting.late");
			case FTESwingResult.Miss:
			    return StringTable.GetExpandedString("fte.batting.miss");
            case FTESwingResult.Swipe:
                return StringTable.GetExpandedString("battingfeedback.swipe");
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Blocks until the player taps the instruction panel, then hides and destroys it.
	/// </summary>
	private IEnumerator BattingFeedbackMessage(string message)
	{
		FTEBattingInstructionPanel instructionsPanel = FTEBattingInstructionPanel.Create();		
		yield return StartCoroutine(instructionsPanel.ShowInstruction(message));
		ClickListener click = instructionsPanel.CreateClicklistener();
		yield return StartCoroutine(click);
        yield return StartCoroutine(instructionsPanel.HideInstructions());
		instructionsPanel.Destroy();
	}

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

	/// <summary>
	/// The handlers are attached only for this run and removed before the command is destroyed. The
	/// swing result is not read, so any outcome ends the guided step.
	/// </summary>
	private IEnumerator GuidedBatting()
	{
		timesTriedToBat = 0;
        var battingTrainingCommand = BattingPracticeCommand.CreateGuidedPractice(this, fteMessagePanel);
        battingTrainingCommand.OnReady += StartingPitch;
        battingTrainingCommand.OnContact += OnContact;
        activeCommand = battingTrainingCommand;
        yield return StartCoroutine(battingTrainingCommand.RunAndWait());
        battingTrainingCommand.OnReady -= StartingPitch;
        battingTrainingCommand.OnContact -= OnContact;
        battingTrainingCommand.Destroy();
        activeCommand = null;
        fteMenuPanel.Hide(true);
	}

	private IEnumerator UnguidedBatting()
	{
        var battingTrainingCommand = BattingPracticeCommand.CreateUnguidedPractice(this, fteMessagePanel);
        battingTrainingCommand.OnReady += StartingPitch;
        activeCommand = battingTrainingCommand;
        yield return StartCoroutine(battingTrainingCommand.RunAndWait());
        battingTrainingCommand.OnReady -= StartingPitch;
        battingTrainingCommand.Destroy();

        activeCommand = null;
        swingResult = battingTrainingCommand.swingResult;
		string message = GetPitchOutcomeMessage(swingResult);

        // A hit goes straight to the completion panel and returns early, skipping the menu hide
        // below because CompleteFTE hides the menu itself.
        if (swingResult == FTESwingResult.Hit)
		{			
			yield return StartCoroutine(CompleteFTE());
			yield break;
		}
		else
		{
			timesTriedToBat++;
			yield return StartCoroutine(BattingFeedbackMessage(message));
        }
        fteMenuPanel.Hide(true);
	}

	/// <summary>
	/// While the completion panel is up, the nav bar allows only Next, which calls OnNext to exit
	/// with Register. A click on the panel instead restores the all-hidden handle, removes OnNext
	/// and logs the keep-practicing event, returning the player to practice.
	/// </summary>
	private IEnumerator CompleteFTE()
	{
		fteMenuPanel.Hide(true);
		timesTriedToBat = 0;
		if (!firstHitCoinsAwarded)
		{
			firstHitCoinsAwarded = true;
			yield return StartCoroutine(fteMessagePanel.ShowFlair());
		}
        navHandle = MenuNavCommand.TemplateAllowNextOnly(navHandle);
        navHandle.onNext += OnNext;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
		fteCompletePanel = FTECompletePanel.Create();
		ClickListener click = fteCompletePanel.CreateClicklistener();
		yield return StartCoroutine(click);
		fteCompletePanel.Destroy();
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        navHandle.onNext -= OnNext;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
        EventLogic.LogBattingTutorialEvent(EventLogic.EventName.BattingTutorialKeepPracticing);
	}

	private void StartingPitch()
	{
		fteMenuPanel.Hide(true);
		fteMessagePanel.HideMessage();
	}

	private void OnContact()
	{
		fteMessagePanel.HideMessage();
	}
    
    private void OnNext()
    {
        EventLogic.LogBattingTutorialEvent(EventLogic.EventName.BattingTutorialComplete);
        Exit(Result.Register);
    }

	/// <summary>
	/// Records the result first, then turns the field off, undoes the UI culling that MainFlow
	/// switched on, and resumes title music when a music command exists.
	/// </summary>
	private void Exit(Result exitResult)
    {
        result = exitResult;
        RenderObjectController.instance.fieldEnabled = false;
        CameraHelper.Instance.ToggleUICameraCulling(false);

		if(MusicCommand.Instance != null)
		{
			MusicCommand.Instance.PlayMusic(MusicCommand.Music.Title);
		}        

		Exit();
	}

    /// <summary>
    /// Each child and panel is null-checked because Exit can come at any stage of MainFlow, before
    /// some of them exist.
    /// </summary>
    protected override void OnExit()
    {
        if (activeCommand != null)
        {
            activeCommand.Destroy();
        }
        if (fteMessagePanel != null) {
            fteMessagePanel.Destroy();
        }
        if (fteMenuPanel != null)
        {
            fteMenuPanel.Destroy();
        }
        if (fteCompletePanel != null)
        {
            fteCompletePanel.Destroy();
        }
        if (swingTrainingPanel != null)
        {
            swingTrainingPanel.Destroy();
        }      
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }
}
