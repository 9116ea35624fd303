/*
 * Runs the login screen: it creates a UserAuthPanel, waits for button clicks and dispatches them
 * by button name. A click leads either to email and password authentication against the server or
 * to a platform sign-in flow. Each successful path sets result to Ok and calls Exit, while failed
 * paths leave the panel usable with result None so the user can try again. The panel is destroyed
 * together with the command.
 */
using System.Collections;
using UnityEngine;

public class LoginCommand : TypedBaseCommand<LoginCommand>
{
	private UserAuthPanel authPanel;

  public enum Result
  {
    None,
    Ok,
  }

  /// <summary>
  /// Stays None until a login path succeeds, and MarkAsFailed resets it to None.
  /// </summary>
  public Result result { get; private set; }

  protected override void OnRun()
  {
    StartCoroutine(Login());		
  }

	private IEnumerator Login()
	{
		authPanel = UserAuthPanel.Create() ;

		ClickListener click = authPanel.CreateClicklistener();
		// Each pass waits for the next click, takes its target with Pop and matches the GameObject
		// name, so a click on any other object does nothing.
		while(true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			if(clickTarget.name == "ButtonBack")
			{
				Exit();
			} else if(clickTarget.name == "ButtonLogin")
			{
				yield return StartCoroutine(AuthenticateEmail());
			} else if(clickTarget.name == "ButtonGameCenter" ||  clickTarget.name == "ButtonGooglePlay")
			{
				yield return StartCoroutine(ConnectPlatform());
			}
		}
	}

	private IEnumerator AuthenticateEmail() 
    {
		AuthenticateEmailRequest emailRequest = new AuthenticateEmailRequest();

    // The device identifier, model, OS, device type, device name and system language are sent
    // together with the typed email and password.
    emailRequest.args.did = SystemInfo.deviceUniqueIdentifier;
    emailRequest.args.email = authPanel.emailInput.value;
    emailRequest.args.pass = authPanel.passwordInput.value;

    emailRequest.args.model = SystemInfo.deviceModel;
    emailRequest.args.os = SystemInfo.operatingSystem;
    emailRequest.args.deviceType = SystemInfo.deviceType.ToString();
    emailRequest.args.deviceName = SystemInfo.deviceName;
    emailRequest.args.lang = Application.systemLanguage.ToString();

    ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, emailRequest, "Authenticating Email");
    // Turns off the request command's own failure display. A failure here shows the
    // popupLoginFailed popup instead and keeps the panel open.
    erc.shouldShowFailure = ( Request arg) => {return false;} ; // no error handling
    yield return StartCoroutine(erc.RunAndWait());
    erc.Destroy();

    if(erc.result != ExecuteRequestCommand.Result.Success)
    {
      yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "popupLoginFailed"));
      yield break;
    }

    result = Result.Ok;
    // Stores the device id and the uid from the server response only after a successful request.
    PlayerPrefs.SetString("user.did", SystemInfo.deviceUniqueIdentifier);
		PlayerPrefs.SetString("user.id", emailRequest.response.result.uid);

		Exit() ;
    }

	private IEnumerator ConnectPlatform()
	{

		// Hidden for the whole platform flow; every failure path and the success path show it
		// again.
		authPanel.HideInlet();

        // When the platform service is not available, the user must first confirm and then go
        // through PlatformLoginCommand, and answering No ends the flow as failed.
        if (AchievementManager.instance.available == false)
        {
            ConfirmationCommand confirmCommand = ConfirmationCommand.Create(
                this,
                ConfirmationPanel.ConfirmationType.Choice,
                null,
                     string.Format(StringTable.GetExpandedString("platform.loginMessage"), AchievementManager.instance.PlatformName),
                StringTable.GetExpandedString("platform.login"));
            yield return StartCoroutine(confirmCommand.RunAndWait());
            confirmCommand.Destroy();

            Log("Confirmed ? : " + confirmCommand.Result);

            if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.No)
            {
                MarkAsFailed();
                yield break;
            }

            PlatformLoginCommand platformLogin = TypedBaseCommand<PlatformLoginCommand>.Create(this);
            yield return StartCoroutine(platformLogin.RunAndWait());
            platformLogin.Destroy();
            Log("Authenticated");
        }

        // Continues only if the platform reports an authenticated user with a player identifier,
        // whether or not the login step above ran.
        if (AchievementManager.instance.IsAuthenticatedAndHasPlayerIdentifier == false)
		{
            Log("Not Authenticated, continuing");
			MarkAsFailed();
			yield break;		
		}

        AuthWithPlatformIdCommand authCommand = TypedBaseCommand<AuthWithPlatformIdCommand>.Create(this);
        yield return StartCoroutine(authCommand.RunAndWait());
        authCommand.Destroy();

        // A failed server link shows a message naming the platform before the attempt is marked
        // failed.
        if (authCommand.Result != AuthWithPlatformIdCommand.CommandResult.Success)
		{
            ConfirmationCommand confirmCommand = ConfirmationCommand.Create(
                this, 
                ConfirmationPanel.ConfirmationType.Confirm, 
                null,
                 string.Format(StringTable.GetExpandedString("popup.gcLoginFailedMessage"), AchievementManager.instance.PlatformName), 
                StringTable.GetExpandedString("popup.gcLoginResultTitle") );
            yield return StartCoroutine(confirmCommand.RunAndWait());
            confirmCommand.Destroy();
			
			MarkAsFailed();
			yield break;
		}

		authPanel.ShowInlet();
		result = Result.Ok;
		Exit();
	}

	private void MarkAsFailed()
	{
		authPanel.ShowInlet();
		result = Result.None;
	}

	private void Log(string message)
	{
	}

	/// <summary>
	/// Destroys the panel created in Login, if one exists.
	/// </summary>
	protected override void OnDestroy()
	{
		if(authPanel != null)
		{
			authPanel.Destroy();
		}
	}
}
