/*
 * Runs an email-binding dialog as a coroutine. It first creates a nav handle that hides all menu
 * chrome, then shows a panel and loops on clicks, dispatching by which button was pressed. The
 * connect button runs AttemptToBindEmail, which checks the input locally, sends a bind request
 * and, on success, stores the email, updates the balance and shows either a success popup or a
 * pack opening. The loop ends only on cancel or a successful bind, and result tells the caller
 * which. OnExit releases the nav handle and OnDestroy the panel.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Baseball.DAO.Results;
using UnityEngine;

public class BindEmailCommand : TypedBaseCommand<BindEmailCommand>
{
    public enum Result
    {
        Failed,
        Canceled,
        Ok,
    }

    /// <summary>
    /// Starts as Failed, the enum's zero value, until cancel or a successful bind assigns it.
    /// </summary>
    public Result result
    {
        get;
        private set;
    }

    private BindEmailPanel bindPanel;
    private MenuNavCommand.NavHandle navHandle;

    protected override IEnumerator RunInternal()
    {
        CreateHandle();

        bindPanel = BindEmailPanel.Create();
        var click = bindPanel.CreateClicklistener();

        // Failed validation or a failed request returns here with the panel still shown, and the
        // privacy and terms buttons open a URL and loop again.
        while (true)
        {
            yield return StartCoroutine(click);

            var clickTarget = click.Pop();

            if (clickTarget == bindPanel.cancelButton.gameObject)
            {
                result = Result.Canceled;
                yield break;
            }
            else if (clickTarget == bindPanel.connectButton.gameObject)
            {
                yield return StartCoroutine(AttemptToBindEmail());

                // AttemptToBindEmail sets Ok only after the server succeeds, so any validation
                // popup or request failure keeps the user on the panel.
                if (result != Result.Ok)
                    continue;

                yield break;
            }
            else if (clickTarget == bindPanel.privacyButton.gameObject)
            {
                Application.OpenURL(EnvironmentConfig.instance.userInteraction.privacy);
            }
            else if (clickTarget == bindPanel.termsButton.gameObject)
            {
                Application.OpenURL(EnvironmentConfig.instance.userInteraction.terms);
            }
        }
    }

    private IEnumerator AttemptToBindEmail()
    {
        // Checks run in a fixed order and each stops at its own popup: for passwords "abc" and
        // "abd" only the mismatch popup appears, even if the email is also malformed.
        if (!bindPanel.passwordInput.value.Equals(bindPanel.passwordConfirmInput.value))
        {
            yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "popupBindEmailPasswordMismatch"));
            yield break;
        }

        if (!ValidEmail())
        {
            yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "popupEmailNoRegexMatch"));
            yield break;
        }

        string requestedPass = bindPanel.passwordInput.value;
        // Length counts UTF-16 characters: "1234567" (7) is rejected and "12345678" (8) passes.
        if (requestedPass.Length < 8)
        {
            yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "popupEmailPasswordShort"));
            yield break;
        }

        string email = bindPanel.emailInput.value;
        string password = bindPanel.passwordInput.value;

        var emailRequest = new BindEmailRequest();
        emailRequest.args.email = email;
        emailRequest.args.pass = password;

        var erc = ExecuteRequestCommand.Create(this, emailRequest, "Binding Email");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
            yield break;

        // The stored email is the exact value that was sent in the request.
        ApplicationSession.Instance.activeUser.email = emailRequest.args.email;
        result = Result.Ok;

        UserLogic.BalanceUpdate(emailRequest.response.result.balance);
        ItemContainerResult itemContainer = emailRequest.response.result.itemContainer;
        // A null or empty sub-container list gets the plain success popup; otherwise the panel is
        // hidden, the pack opening plays, and then the container is handed to UserLogic.
        if (itemContainer.subContainers == null || itemContainer.subContainers.Count == 0)
        {
            yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "popupBindEmailSuccess"));
        }
        else
        {
            bindPanel.Hide(true);
            var packOpeningCommand = PackOpeningCommand.Create(this, itemContainer, true);
            yield return StartCoroutine(packOpeningCommand.RunAndWait());
            packOpeningCommand.Destroy();
            UserLogic.HandleItemContainer(itemContainer);
        }
    }

    private bool ValidEmail()
    {
        // lowercase for comparison
        var email = bindPanel.emailInput.value.ToLower();

        var rgx = new Regex(@"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?");
        if (!rgx.IsMatch(email))
            return false;
        return true;
    }
    
    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        // The handle created in RunInternal is released before the base exit logic runs.
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (bindPanel != null)
            bindPanel.Destroy();
    }
}
