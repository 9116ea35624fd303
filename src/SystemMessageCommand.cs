/*
 * Shows a server-supplied system message once per message id. DoWeNeedToShowCommand compares the
 * id with the one stored in PlayerPrefs, and RunInternal stores the id only after the player
 * clicks the panel.
 */
using UnityEngine;
using System.Collections;

public class SystemMessageCommand : TypedBaseCommand<SystemMessageCommand>
{
    private GameUpdatesPanel panel;

    public static bool DoWeNeedToShowCommand()
    {
        if (ApplicationSession.Instance.settings.systemMessage == null)
        {
            return false;
        }

        var systemResult = ApplicationSession.Instance.settings.systemMessage;
        // Any id that differs from the stored one, such as a newly published message, makes the
        // panel show again.
        return !(systemResult.id == PlayerPrefs.GetString("system.message"));
    }
    
    protected override IEnumerator RunInternal()
    {
        var systemResult = ApplicationSession.Instance.settings.systemMessage;
        panel = GameUpdatesPanel.Create();
        panel.Init(systemResult.text);

        ClickListener click = panel.CreateClicklistener();
        yield return StartCoroutine(click);
        PlayerPrefs.SetString("system.message", systemResult.id);
    }

    protected override void OnDestroy()
    {
        if (panel != null)
        {
            panel.Destroy();
        }
    }
}
