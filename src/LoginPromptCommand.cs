/*
 * Shows the session's pending login prompt in a panel with all navigation hidden, waits for one
 * click and fades the panel out. A click on the close button clears the prompt and exits. Any
 * other click target turns the prompt's link into a deep link, clears the prompt, records that it
 * was seen and hands the link to ApplicationCommand. OnDestroy removes the panel and the
 * navigation handle that OnRun created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginPromptCommand : TypedBaseCommand<LoginPromptCommand>
{
    public enum Result
    {
        None,
        Store
    }

    private LoginPromptPanel loginPromptPanel;
    private MenuNavCommand.NavHandle navHandle;

    public Result CommandResult { get; private set; }

    protected override void OnRun()
    {
        CreateHandle();
        CreatePanel();
        StartCoroutine(ListenForClick());
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        loginPromptPanel = LoginPromptPanel.Create();
        loginPromptPanel.Init(LoginPrompt);
    }

    private IEnumerator ListenForClick()
    {
        ClickListener click = loginPromptPanel.CreateClicklistener();
        yield return StartCoroutine(click);
        GameObject clickTarget = click.Pop();

        yield return StartCoroutine(loginPromptPanel.FadeOut());

        // Only the close button counts as dismissing; every other click target is treated as
        // accepting the link.
        if (clickTarget == loginPromptPanel.closeButton.gameObject)
        {
            ClearLoginPrompt();
            Exit();
        }
        else
        {
            // The link is read from the prompt before ClearLoginPrompt runs on the next line.
            DeepLink deepLink = DeepLinkFactory.CreateDeepLinkFrom(LoginPrompt.link);
            ClearLoginPrompt();
            LoginPromptLogic.HasSeenLoginPrompt();            
            ApplicationCommand.Instance.MenuDeeplinkInterject(deepLink);                
        }
    }

    private void ClearLoginPrompt()
    {
        UserLogic.ClearLoginPrompt();
    }

    /// <summary>
    /// Read from ApplicationSession on each access rather than cached in a field.
    /// </summary>
    private LoginPromptResult LoginPrompt
    {
        get
        {
            return ApplicationSession.Instance.loginPrompt;
        }
    }

    protected override void OnDestroy()
    {
        if (loginPromptPanel != null)
        {
            loginPromptPanel.Destroy();
        }
        MenuNavCommand.Instance.DestroyHandle(navHandle);
    }
}
