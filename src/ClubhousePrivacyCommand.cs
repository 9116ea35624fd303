/*
 * Lets the user switch the current clubhouse between public and private with one click. Create
 * stores the clubhouse and seeds a working access type from it. OnRun hides the menu navigation,
 * builds the panel and starts a coroutine that waits for a single click, updates the working
 * value, then saves and exits. The server is called only when the working value differs from the
 * clubhouse's stored access type, and the stored value is overwritten only after that request
 * succeeds.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhousePrivacyCommand : TypedBaseCommand<ClubhousePrivacyCommand>
{
    public ClubhouseResult Clubhouse { get; private set; }
    private ClubhousePrivacyPanel privacyPanel;
    private MenuNavCommand.NavHandle navHandle;

    private ClubhouseAccessType currentAccessType;

    public static ClubhousePrivacyCommand Create(BaseCommand parent, ClubhouseResult clubhouse)
    {
        var privacyCommand = TypedBaseCommand<ClubhousePrivacyCommand>.Create(parent);
        privacyCommand.Clubhouse = clubhouse;

        // currentAccessType holds the pending choice, while Clubhouse.accessType keeps the last
        // saved value so that SaveAndExit can compare the two.
        privacyCommand.currentAccessType = clubhouse.accessType;
        return privacyCommand;
    }

    protected override void OnRun()
    {
        CreateHandle();
        CreatePanel();

        StartCoroutine(PrivacySetting());
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        privacyPanel = ClubhousePrivacyPanel.Create();
        // The panel is told only whether the clubhouse starts out private, so it can show the
        // initial state.
        privacyPanel.Init(Clubhouse.accessType == ClubhouseAccessType.Private);
    }

    private IEnumerator PrivacySetting()
    {
        // Waits one frame before listening, so the panel built in OnRun is in place.
        yield return 1;
        var click = privacyPanel.CreateClicklistener();
        yield return StartCoroutine(click);
        var clickTarget = click.Pop();

        // A click on anything other than these two buttons leaves the working value as it was, so
        // SaveAndExit just closes the panel.
        if (clickTarget == privacyPanel.publicButton.button.gameObject)
        {
            SetPublic();
        }

        if (clickTarget == privacyPanel.privateButton.button.gameObject)
        {
            SetPrivate();
        }

        yield return StartCoroutine(SaveAndExit());
    }

    private IEnumerator SaveAndExit()
    {
        // Example: the stored value is Public and Private was clicked, so the values differ and a
        // request is sent. Clicking Public instead gives equal values, and the panel closes with
        // no request.
        if (currentAccessType != Clubhouse.accessType)
        {
            yield return StartCoroutine(SaveNewPrivacySetting());
            yield break;
        }

        yield return StartCoroutine(privacyPanel.ClosePanel());
        ExitCommand();
    }

    private IEnumerator SaveNewPrivacySetting()
    {
        var accessTypeRequest = new UpdateClubhouseAccessTypeRequest();
        accessTypeRequest.args.accessType = (int) (currentAccessType);
        var erc = ExecuteRequestCommand.Create(this, accessTypeRequest, "Saving Privacy Settings");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure the command exits and Clubhouse.accessType keeps its old value, so the caller
        // still sees the previous setting.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            ExitCommand();
            yield break;
        }

        Clubhouse.accessType = currentAccessType;
        yield return StartCoroutine(privacyPanel.ClosePanel());
        ExitCommand();
    }

    private void SetPublic()
    {
        if (currentAccessType == ClubhouseAccessType.Public)
        {
            return;
        }

        currentAccessType = ClubhouseAccessType.Public;
    }

    private void SetPrivate()
    {
        if (currentAccessType == ClubhouseAccessType.Private)
        {
            return;
        }

        currentAccessType = ClubhouseAccessType.Private;
    }

    private void ExitCommand()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        Exit();
    }

    protected override void OnDestroy()
    {
        if (privacyPanel != null)
        {
            privacyPanel.Destroy();
        }
    }
}
