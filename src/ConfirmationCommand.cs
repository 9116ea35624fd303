/*
 * Shows a confirmation panel and records which button the user pressed. The panel is built in
 * Create, so it exists before the command runs. RunInternal creates a nav handle with everything
 * hidden and waits for a single click. It then maps the clicked object's name to a
 * ConfirmationResult and removes the handle. Callers read Result after RunAndWait, and destroying
 * the command removes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfirmationCommand : TypedBaseCommand<ConfirmationCommand> {
    public enum ConfirmationResult {
        None,
        Yes,
        No,
        Ok,
        Close
    }

    public ConfirmationResult Result { get; private set; }
    private ConfirmationPanel confirmPanel;
    private MenuNavCommand.NavHandle navHandle;

    /// <summary>
    /// variables carries button labels such as those built by ButtonLabels, and allowClose is
    /// passed on to the panel.
    /// </summary>
    public static ConfirmationCommand Create(BaseCommand baseCmd, ConfirmationPanel.ConfirmationType type, Dictionary<string, string> variables, string message, string title = null, string subtitle = null, bool allowClose = false) {
        ConfirmationCommand command = TypedBaseCommand<ConfirmationCommand>.Create(baseCmd);
        command.confirmPanel = ConfirmationPanel.Create(allowClose);
        command.confirmPanel.Init(type, variables, message, title, subtitle);
        return command;
    }

    public static ConfirmationCommand CreateConfirm(BaseCommand parent, string message, string title) {
        return Create(parent, ConfirmationPanel.ConfirmationType.Confirm, null, message, title);
    }

    /// <summary>
    /// Maps the panel's no and yes label keys to the caller's texts.
    /// </summary>
    public static Dictionary<string, string> ButtonLabels(string noLabel, string yesLabel) {
        Dictionary<string, string> labels = new Dictionary<string, string>();
        labels.Add(ConfirmationPanel.kNoLabel, noLabel);
        labels.Add(ConfirmationPanel.kYesLabel, yesLabel);
        return labels;
    }

    protected override IEnumerator RunInternal() {
        CreateHandle();

        ClickListener click = confirmPanel.CreateClickListener();
        yield return StartCoroutine(click);
        GameObject clickTarget = click.Pop();

        // A name not listed here leaves Result at None.
        switch(clickTarget.name) {
            case "ButtonYes":
                Result = ConfirmationResult.Yes;
                break;
            case "ButtonNo":
                Result = ConfirmationResult.No;
                break;
            case "ButtonOK":
                Result = ConfirmationResult.Ok;
                break;
            case "NoClick":
                Result = ConfirmationResult.Close;
                break;
        }
        MenuNavCommand.Instance.DestroyHandle(navHandle);
    }

    private void CreateHandle() {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        // Tags the handle with the name of this command's GameObject.
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnDestroy() {
        if(confirmPanel != null) {
            confirmPanel.Destroy();
        }
    }
}
