/*
 * Runs a registration flow: it fetches registration data through a request command, shows a team
 * edit panel and then loops on that panel's button clicks. Save checks the name and location,
 * copies the panel's values into the fetched data and runs team creation, showing the panel again
 * if creation fails. The logo button passes the current settings to a logo command and applies any
 * saved logo. OnDestroy also uses teamPanel, so it can dispose of the panel if the flow stops
 * early.
 */
using UnityEngine;
using System;
using System.Collections;
using Baseball.DAO.Results;
using System.Collections.Generic;

public class RegistrationCommand : TypedBaseCommand<RegistrationCommand> 
{
    public enum Result
    {
        Failed,
        Ok,
    }

    /// <summary>
    /// CreateTeam sets this, and the save branch reads it right away to choose between finishing
    /// and going back to the panel.
    /// </summary>
    public Result result { get; private set; }

    private TeamEditPanel.TeamSettings teamParameters;
    private TeamEditPanel teamPanel;

    // Data Subsets
    string teamName;
    string location;
    string logo;
    string primaryColor;
    string secondaryColor;

    protected override void OnRun()
    {
        StartCoroutine(EditTeam());
    }

    IEnumerator EditTeam()
    {
        RegistrationDataRequest regDataRequest = new RegistrationDataRequest();
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, regDataRequest, "GETTING REGISTRATION DATA");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        // If the request fails, the coroutine ends without NotifyComplete, and no panel has been
        // created yet.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            Debug.LogError("COULD NOT RETRIEVE REGISTRATION DATA");
            yield break;
        }

        RegistrationDataResult regData = regDataRequest.response.result;
        // The logo definitions go into the session before the panel is created and initialised.
        ApplicationSession.Instance.teamLogoDefs = regData.teamLogoDefs;

        // Set up team panel
        teamPanel = TeamEditPanel.Create();
        teamPanel.Init(regData);
        teamParameters = teamPanel.TeamParameters;
        EventLogic.LogAppLaunchTeamEditShown();

        ClickListener click = teamPanel.CreateClicklistener();

        // The break statements inside the switch leave only the switch, not this loop.
        while (true)
        {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();
            switch (clickTarget.name)
            {
                case "ButtonSave":
                    // Validate name
                    if (!ValidateTeamParameters())
                    {
                        // If the name or location is empty or whitespace, a popup is shown and the
                        // panel's fields are reset before the next click is awaited.
                        yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "popupValidateTeamNameFailed", null));
                        teamPanel.ResetToOriginalValues();
                        continue;
                    }

                    // The panel is hidden rather than destroyed, so it can be shown again if
                    // creation fails.
                    teamPanel.Hide(true);

                    // This builds a structure compatible with team create
                    regData.teamName = teamParameters.teamName;
                    regData.teamLocation = teamParameters.location;
                    regData.logoSku = teamParameters.logo;

                    yield return StartCoroutine(CreateTeam(regData));
                    if (result == Result.Failed)
                    {
                        teamPanel.Hide(false);
                        continue;
                    }

                    teamPanel.Destroy();
                    teamPanel = null;

                    EventLogic.LogAppLaunchRegister();
                    NotifyComplete();

                    break;
                case "ButtonChangeLogo":
                    teamPanel.Hide(true);
                    // The logo shown at the moment is recorded so the logo command starts from it.
                    teamParameters.logo = teamPanel.teamLogoTexture.sku;
                    TeamLogoCommand logoCommand = TeamLogoCommand.Create(this, teamParameters, false);
                    yield return StartCoroutine(logoCommand.RunAndWait());
                    logoCommand.Destroy();
                    if (logoCommand.CommandResult == TeamLogoCommand.Result.Save)
                    {
                        // If someone actually saved a new logo, refresh the logos.
                        if(!String.IsNullOrEmpty(logoCommand.logoSku))
                        {
                            teamPanel.SetLogo(logoCommand.logoSku);
                            teamPanel.DisableLogoUpdateFromTeamName();
                        }
                    }
                    teamPanel.Hide(false);
                    break;
            }
        }
    }

    IEnumerator CreateTeam(RegistrationDataResult dataResult)
    {
        CreateTeamCommand ctc = CreateTeamCommand.Create(this, dataResult);
        yield return StartCoroutine(ctc.RunAndWait());
        ctc.Destroy();
        // Any result other than Failed counts as Ok.
        if(ctc.result == CreateTeamCommand.Result.Failed)
        {
            result = Result.Failed;
        }
        else
        {
            result = Result.Ok;
        }
    }


    bool ValidateTeamParameters()
    {
        // teamParameters is read again from the panel, so the save branch uses the latest edits.
        teamParameters = teamPanel.TeamParameters;
        if (StringHelper.IsNullOrWhiteSpace(teamParameters.teamName) ||
            StringHelper.IsNullOrWhiteSpace(teamParameters.location))
        {
            return false;
        }

        return true;
    }
    
    protected override void OnDestroy()
    {
        // After a successful save teamPanel is null, so the panel is only destroyed here if the
        // flow ended before that point.
        if (teamPanel != null)
        {
            teamPanel.Destroy();
        }
    }
}
