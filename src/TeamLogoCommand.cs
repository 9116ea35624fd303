/*
 * Lets the player pick a team logo. A click loop tracks the chosen sku, and the save button either
 * exits directly or, when saving on exit is enabled and the sku changed, sends a
 * ChangeTeamLogoRequest, updates local user data and exits. The back button exits without touching
 * CommandResult.
 */
using UnityEngine;
using System.Collections;

public class TeamLogoCommand : TypedBaseCommand<TeamLogoCommand>
{
    public TeamLogoPanel logoPanel;
	public string logoSku;
	private TeamEditPanel.TeamSettings teamSettings;
	private MenuNavCommand.NavHandle navHandle;
	private bool saveOnExit;

	public enum Result { Cancel, Save }
    /// <summary>
    /// Defaults to Cancel, the first enum member, so leaving through the back button reports
    /// Cancel.
    /// </summary>
    public Result CommandResult { get; private set; }

	public static TeamLogoCommand Create(BaseCommand parent, TeamEditPanel.TeamSettings teamSettings, bool saveOnExit = true)
	{
        var command = Create(parent);
		command.logoSku = teamSettings.logo;
		command.teamSettings = teamSettings;
		command.saveOnExit = saveOnExit;
		return command;
	}

    protected override void OnRun()
    {
        CreateHandle();
        StartCoroutine(Logo());
    }

	private IEnumerator Logo()
	{
        logoPanel = TeamLogoPanel.Create(logoSku);
        logoPanel.Init();
        ClickListener click = logoPanel.CreateClicklistener();
        while (true) {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();
            // Logo entries are recognized by their object name prefix; an object named this way
            // that has no TeamLogoEntry component is ignored.
            if (clickTarget.name.StartsWith("Logo"))
            {
                TeamLogoEntry entry = clickTarget.GetComponent<TeamLogoEntry>();
                if (entry == null)
                    continue;

                logoPanel.ShowSaveButton();
                logoPanel.SetChoice(entry);
                logoSku = entry.sku;
            }
            if (clickTarget == logoPanel.saveButton.gameObject)
            {
                CommandResult = Result.Save;
				// Example: opening with logo A and saving A again, or any save with saveOnExit
				// false, exits at once with Save and sends no request.
				if (saveOnExit && logoSku != teamSettings.logo)
				{
                    StartCoroutine(SaveAndExit());					
				}
                else
                {
                    Exit();
                }
            }                
        }
    }

	private IEnumerator SaveAndExit()
	{
		var changeLogoRequest = new ChangeTeamLogoRequest();
		changeLogoRequest.args.logoSku = logoSku;
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, changeLogoRequest, "SAVING TEAM LOGO");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		// On failure the result goes back to Cancel and the command stays open, because the Logo
		// loop is still running, so the player can save again or go back.
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Debug.LogError("SAVING TEAM LOGO FAILED");
            CommandResult = Result.Cancel;
            yield break;
		}
        UserLogic.TeamLogoUpdate(logoSku);
        Exit();
    }

    private void OnBackButton()
    {
        Exit();
    }

    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (logoPanel != null)
        {
            logoPanel.Destroy();
        }
    }
}
