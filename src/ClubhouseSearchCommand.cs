/*
 * Lets a player find clubhouses by name and openness, view their details, and join or apply. Setup
 * creates a back-only nav handle and the panel, runs an initial search with an empty name, then
 * starts a click loop. searchCriteria is updated by the name field's submit event and the
 * open-only toggle, and RequestSearch reads it. Each successful search replaces
 * pendingClubhouseIds with the server's list of clubhouses already applied to; the info view and
 * the pending markers use that list. Whenever a flow leaves the player as a clubhouse member, the
 * command exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhouseSearchCommand : TypedBaseCommand<ClubhouseSearchCommand>
{
    /// <summary>
    /// Serializable so that Unity serializes the criteria held in the public field and shows them
    /// in the inspector.
    /// </summary>
    [Serializable]
    public class SearchCriteria
    {
        public string clubhouseName;
        public bool isOpenOnly;
    }
    
    private MenuNavCommand.NavHandle navHandle;
    private ClubhouseSearchPanel searchPanel;
    /// <summary>
    /// Null until the first successful search. Each later successful search replaces it, and it is
    /// appended locally when an application is made from the info view.
    /// </summary>
    private List<long> pendingClubhouseIds;

    public SearchCriteria searchCriteria = new SearchCriteria();

    protected override void OnRun()
    {
        StartCoroutine(Setup());
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle());
        navHandle.onBack = OnBackButton;
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        searchPanel = ClubhouseSearchPanel.Create();
        searchPanel.Init(ClubhouseLogic.ClubhouseMaxMemberCount);
        AttachEventListeners();
    }

    private void AttachEventListeners()
    {
        EventDelegate.Add(searchPanel.nameInput.onSubmit, OnNameChange);
        EventDelegate.Add(searchPanel.openOnlyToggle.onChange, OnOpenOnlyToggle);
    }

    private void DetachEventListeners()
    {
        EventDelegate.Remove(searchPanel.nameInput.onSubmit, OnNameChange);
        EventDelegate.Remove(searchPanel.openOnlyToggle.onChange, OnOpenOnlyToggle);
    }

    private IEnumerator Setup()
    {
        CreateHandle();
        CreatePanel();
        // The initial search must finish before the click loop starts, so its results and pending
        // ids are in place before any entry can be clicked.
        yield return StartCoroutine(RequestSearch(String.Empty));
        StartCoroutine(SearchForClubhouse());
    }

    private IEnumerator SearchForClubhouse()
    {
        var click = searchPanel.CreateClicklistener();
        while (true)
        {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();

            // The checks below are separate ifs, so one click is tested against each of them. An
            // empty name shows a prompt and skips the rest through continue.
            if (clickTarget == searchPanel.searchButton.gameObject)
            {
                if (searchPanel.HasEmptyName)
                {
                    yield return StartCoroutine(RejectEmptySearchField());
                    continue;
                }

                yield return StartCoroutine(RequestSearch(searchPanel.nameInput.value));
            }

            // A result entry is recognised by its ClubhouseSearchResultEntry component.
            if (ShowClubhouseInfo(clickTarget))
            {
                yield return StartCoroutine(ClubhouseInfo(clickTarget));
            }

            // Join and apply buttons are recognised only by a GameObject name containing "Apply"
            // or "Join". string.Contains is case-sensitive, so renaming these objects changes
            // which clicks reach JoinOrApply.
            if (WantToJoinOrApplyClub(clickTarget.name))
            {
                yield return StartCoroutine(JoinOrApply(clickTarget));
                
                if (ClubhouseLogic.IsClubhouseMember)
                {
                    ExitCommand();
                }
            }
        }
    }
    
    private bool ShowClubhouseInfo(GameObject clickTarget)
    {
        return clickTarget.GetComponent<ClubhouseSearchResultEntry>() != null;
    }
    
    private bool WantToJoinOrApplyClub(string targetName)
    {
        return targetName.Contains("Apply") || targetName.Contains("Join");
    }

    private bool HasBeenAppliedTo(long clubhouseId)
    {
        return pendingClubhouseIds.Contains(clubhouseId);
    }
    
    private IEnumerator RejectEmptySearchField()
    {
        var confirmCommand = ClubhouseLogic.EmptySearchField(this);
        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();
    }
    
    private IEnumerator RequestSearch(string searchTerm)
    {
        // The submitted term overwrites clubhouseName even if OnNameChange already set it;
        // isOpenOnly comes only from the toggle handler.
        searchCriteria.clubhouseName = searchTerm;
        var searchRequest = new FindClubhouseRequest();
        searchRequest.args.name = searchCriteria.clubhouseName;
        searchRequest.args.joinableOnly = searchCriteria.isOpenOnly;
        var erc = ExecuteRequestCommand.Create(this, searchRequest, "Searching for Clubhouse");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure, the displayed results and pendingClubhouseIds from the previous search are
        // kept.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        // With zero matches a prompt is shown and DisplaySearchResult is not called.
        if (searchRequest.response.result.clubhouses.Count <= 0)
        {
            yield return StartCoroutine(ShowEmptySearchResultPrompt());
        }
        else
        {
            searchPanel.DisplaySearchResult(searchRequest.response.result);
        }

        // Pending ids are taken from the response even when no clubhouse matched.
        pendingClubhouseIds = searchRequest.response.result.pendingClubhouseIds;
    }

    private IEnumerator ClubhouseInfo(GameObject clickTarget)
    {
        var entry = clickTarget.GetComponent<ClubhouseSearchResultEntry>();
        // The search panel fades out while the info command runs. It fades back in at the end,
        // unless the player has become a member and the command exits.
        searchPanel.FadeOut();
        
        // Whether the player has already applied here is looked up in pendingClubhouseIds.
        var infoCommand = ClubhouseInfoCommand.Create(this, entry.Clubhouse, HasBeenAppliedTo(entry.Clubhouse.id), true);
        yield return StartCoroutine(infoCommand.RunAndWait());
        infoCommand.Destroy();
        
        if (ClubhouseLogic.IsClubhouseMember)
        {
            ExitCommand();
            yield break;
        }

        // For an Applied result, the id is recorded locally and the entry is marked, so reopening
        // it shows it as pending without a new search.
        if (infoCommand.CommandResult == ClubhouseInfoCommand.Result.Applied)
        {
            pendingClubhouseIds.Add(entry.Clubhouse.id);
            searchPanel.MarkEntryAsPending(entry.Clubhouse.id);    
        }
        
        searchPanel.FadeIn();
    }

    private IEnumerator JoinOrApply(GameObject clickTarget)
    {
        // The clicked object must carry a ClubhouseSearchItemButton with a linked entry; otherwise
        // the click is ignored.
        var itemButton = clickTarget.GetComponent<ClubhouseSearchItemButton>();

        if (itemButton == null)
        {
            yield break;
        }
        
        var searchEntry = itemButton.entry;
        
        if (searchEntry == null)
        {
            yield break;
        }

        yield return StartCoroutine(JoinClubhouse(searchEntry.Clubhouse));
    }

    private IEnumerator JoinClubhouse(ClubhouseResult clubhouse)
    {
        var joinRequest = new JoinClubhouseRequest();
        joinRequest.args.id = clubhouse.id;
        var erc = ExecuteRequestCommand.Create(this, joinRequest, "Joining Clubhouse");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        // Joined means the player is a member at once: the join is confirmed, recorded through
        // HandleClubhouseJoin, and the command exits. Any other state is treated as a pending
        // application, which is marked on the panel and then confirmed.
        if (joinRequest.response.result.state == ClubhouseMemberState.Joined)
        {
            var confirmCommand = ClubhouseLogic.ClubhouseJoinConfirmation(this);
            yield return StartCoroutine(confirmCommand.RunAndWait());
            confirmCommand.Destroy();
            ClubhouseLogic.HandleClubhouseJoin(clubhouse.id, joinRequest.response.result);
            Exit();
        }
        else
        {
            searchPanel.ClubhousePending(joinRequest.response.result);

            var confirmCommand = ClubhouseLogic.ClubhouseApplicationConfirmation(this);
            yield return StartCoroutine(confirmCommand.RunAndWait());
            confirmCommand.Destroy();
        }
    }

    private IEnumerator ShowEmptySearchResultPrompt()
    {
        var confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm,
                                                        null, "Search Result is empty", "No Clubhouses Found", string.Empty);
        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();
    }

    /// <summary>
    /// Runs when the name field is submitted. RequestSearch overwrites this value with the field's
    /// contents when Search is clicked.
    /// </summary>
    private void OnNameChange()
    {
        searchCriteria.clubhouseName = searchPanel.nameInput.value;
    }

    private void OnOpenOnlyToggle()
    {
        searchCriteria.isOpenOnly = searchPanel.openOnlyToggle.value;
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
        if (searchPanel != null)
        {
            searchPanel.Destroy();
        }
    }

    protected override void OnDestroy()
    {
        // Listeners are detached before the panel is destroyed, because DetachEventListeners reads
        // the panel's input fields.
        DetachEventListeners();

        DestroyPanel();
    }
}
