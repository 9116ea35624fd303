/*
 * Entry screen for a player who is not in a clubhouse: offers to create one or to search. The
 * panel hides while the chosen sub-command runs and shows again when it returns. Each sub-command
 * runs to completion and is destroyed. Afterwards the command exits if ClubhouseLogic reports
 * membership; otherwise the loop waits for the next click. The back button also exits, removing
 * the nav handle.
 */
using System.Collections;
using UnityEngine;

public class ClubhouseSelectionCommand : TypedBaseCommand<ClubhouseSelectionCommand>
{
    private ClubhouseSelectionPanel selectionPanel;
    private MenuNavCommand.NavHandle navHandle;

    protected override void OnRun()
    {
        CreateHandle();
        CreatePanel();

        StartCoroutine(WaitForSelection());
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle());
        navHandle.onBack = OnBackButton;
        // The nav bar shows soft currency, and only the soft currency button is enabled.
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Soft;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Soft;
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        selectionPanel = ClubhouseSelectionPanel.Create();
    }

    private IEnumerator WaitForSelection()
    {
        var click = selectionPanel.CreateClicklistener();
        while (true)
        {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();
            // The panel hides before either sub-command starts, so only the sub-command's screen
            // is visible.
            selectionPanel.Hide(true);

            // Any click other than the create button opens the search.
            if (clickTarget == selectionPanel.createButton.gameObject)
            {
                yield return StartCoroutine(CreateClubhouse());
            }
            else
            {
                yield return StartCoroutine(SearchClubhouse());
            }

            selectionPanel.Hide(false);
        }
    }

    private IEnumerator SearchClubhouse()
    {
        var searchCommand = ClubhouseSearchCommand.Create(this);
        yield return StartCoroutine(searchCommand.RunAndWait());
        searchCommand.Destroy();
        HasCreatedOrJoinedAClub();
    }

    private IEnumerator CreateClubhouse()
    {
        var createCommand = ClubhouseCreateCommand.Create(this);
        yield return StartCoroutine(createCommand.RunAndWait());
        createCommand.Destroy();
        HasCreatedOrJoinedAClub();
    }

    /// <summary>
    /// Membership is checked through ClubhouseLogic rather than through the sub-command's own
    /// result, so both creating and joining lead here to an exit.
    /// </summary>
    private void HasCreatedOrJoinedAClub()
    {
        if (ClubhouseLogic.IsClubhouseMember)
        {
            ExitCommand();
        }
    }

    private void OnBackButton()
    {
        ExitCommand();
    }

    private void ExitCommand()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        Exit();
    }

    private void DestroyPanel()
    {
        if (selectionPanel != null)
        {
            selectionPanel.Destroy();
        }
    }

    protected override void OnDestroy()
    {
        DestroyPanel();
    }
}
