/*
 * Pauses play when a pitcher must be replaced. It suspends the time controls, hides the simulation
 * panel and shows the need-pitcher panel. It then records in result whether the substitute button
 * was chosen. Exiting through the back handler unhides the simulation panel and resumes time.
 */
using System.Collections;
using UnityEngine;

public class UmpireCommand : TypedBaseCommand<UmpireCommand>
{
    public enum Result
    {
        None,
        Substitute,
    }

    private InGameTimeControlsCommand timeControls;
    private BenchCoachNeedPitcherPanel needPitcherPanel;
    private InGameSimulationPanel simPanel;

    private BackdropPanel backdrop;

    MenuNavCommand.NavHandle navHandle;

    /// <summary>
    /// Stays None unless the first click lands on the substitute button. The caller reads it after
    /// the command ends.
    /// </summary>
    public Result result { get; private set; }

    public static UmpireCommand Create(BaseCommand parent, InGameTimeControlsCommand timeControls, InGameSimulationPanel simPanel)
    {
        var cmd = Create(parent);
        cmd.timeControls = timeControls;
        cmd.simPanel = simPanel;
        // The backdrop is created at construction, before the command runs, and is released in
        // OnDestroy.
        cmd.backdrop = BackdropPanel.Create();
        return cmd;
    }

    protected override IEnumerator RunInternal()
    {
        CreateHandle();
        yield return StartCoroutine(SuggestReplacingPitcher());
    }
    
    private IEnumerator SuggestReplacingPitcher()
    {
        EventLogic.LogGameEvent(EventLogic.EventName.PromptRelievePitcher);
        // The batter-as-pitcher reminder flag on the game session is reset each time this prompt
        // is shown.
        ApplicationSession.Instance.activeGameSession.remindedOfBatterAsPitcher = false;
        timeControls.Suspend();
        simPanel.Hide(true);

        needPitcherPanel = BenchCoachNeedPitcherPanel.Create();
        var click = needPitcherPanel.CreateClickListener();
        // The loop ends after the first click, so any target other than the substitute button
        // gives Result.None.
        while (true)
        {
            yield return StartCoroutine(click);

            GameObject clickTarget = click.Pop();
            if (clickTarget == needPitcherPanel.substituteButton.gameObject)
            {
                result = Result.Substitute;
            }
            else
            {
                result = Result.None;
            }

            break;
        }
    }

    void CreateHandle()
    {
        // hide everything initially
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());

        navHandle.onBack += OnBackButton;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    void OnBackButton()
    {
        Exit();
    }

    /// <summary>
    /// Undoes the suspend and hide from SuggestReplacingPitcher before dropping the nav handle.
    /// </summary>
    protected override void OnExit()
    {
        simPanel.Hide(false);
        timeControls.Resume();

        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (backdrop != null)
        {
            backdrop.Destroy();
        }

        if (needPitcherPanel != null)
        {
            needPitcherPanel.Destroy();
        }
    }

}
