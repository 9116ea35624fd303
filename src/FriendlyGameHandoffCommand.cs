/*
 * Shows a handoff panel naming the opponent of a friendly game. All nav is hidden while it shows,
 * and the command waits for a single click, then exits. OnDestroy removes the panel and the nav
 * handle.
 */
using System.Collections;
using UnityEngine;

public class FriendlyGameHandoffCommand : TypedBaseCommand<FriendlyGameHandoffCommand> {
    FriendlyGameHandoffPanel handoffPanel;

    MenuNavCommand.NavHandle navHandle;

    string opponentName;

    public FriendlyGameHandoffCommand() : base() {
        
    }

    public static FriendlyGameHandoffCommand Create( BaseCommand parent, string opponentName) {
        FriendlyGameHandoffCommand handoff = Create<FriendlyGameHandoffCommand>( parent );
        handoff.opponentName = opponentName;
        return handoff;
    }

    /// <summary>
    /// The handle is created before the panel, and the wait for a click runs as a coroutine so
    /// OnRun returns at once.
    /// </summary>
    protected override void OnRun() {
        CreateHandle();
        CreatePanel();

        StartCoroutine(Handoff());
    }

    private void CreateHandle() {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }
    private void CreatePanel() {
        handoffPanel = FriendlyGameHandoffPanel.Create();
        handoffPanel.Init(opponentName);
    }

    private IEnumerator Handoff() {
        ClickListener clickListener = handoffPanel.CreateClicklistener();
        // Any click on the panel ends the handoff; the target is never checked.
        yield return StartCoroutine(clickListener);
        Exit();
    }

    /// <summary>
    /// The nav handle is destroyed here rather than in OnExit, so the bar stays hidden until the
    /// parent destroys this command.
    /// </summary>
    protected override void OnDestroy() {
        if(handoffPanel != null) {
            handoffPanel.Destroy();
        }
        MenuNavCommand.Instance.DestroyHandle(navHandle);
    }
}
