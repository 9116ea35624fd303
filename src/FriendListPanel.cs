/*
 * Builds the friend list from three lists (accepted, incoming pending and outgoing pending) and
 * puts each group into its own grid. Init destroys any entries from an earlier call, creates new
 * ones and attaches their buttons to the panel's single ClickListener. Sorting applies to the
 * accepted grid only: SortList picks a comparator and a highlighted column header and flips the
 * direction when the same button is pressed twice. RefreshScrollview waits on OneTick, anchors the
 * column highlights to the last accepted row, lays out the grids and the table again, and then
 * fades the old header out and the new one in.
 */
using Baseball.DAO.Results;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the displaying of accepted, pending outgoing, and pending incoming friend entries.
/// </summary>
public class FriendListPanel : BasePanel {
    #region Variable

    [Header("Prefabs")]
    public FriendListAcceptedEntry friendListEntryPrefab;
    public FriendListPendingEntry friendListPendingEntryPrefab;

    [Header("Input")]
    public GameObject nameSortButton;
    public GameObject levelSortButton;
    public GameObject leagueSortButton;
    public GameObject scoreSortButton;
    public GameObject actionsSortButton;
    public GameObject recordSortButton;
    public UIButton inviteFriendButton;

    [Header("Column Highlights")]
    public GameObject nameColumn;
    public GameObject levelColumn;
    public GameObject leagueColumn;
    public GameObject scoreColumn;
    public GameObject actionsColumn;
    public GameObject recordsColumn;
    public UISprite nameColumnSprite;
    public UISprite levelColumnSprite;
    public UISprite leagueColumnSprite;
    public UISprite scoreColumnSprite;
    public UISprite actionsColumnSprite;
    public UISprite recordsColumnSprite;

    [Header("Contents")]
    public UIScrollView friendListScrollView;
    public UIGrid acceptedFriendListEntryGrid;
    public UIGrid inPendingFriendListEntryGrid;
    public UIGrid outPendingFriendListEntryGrid;
    public UITable friendListTable;
    public UIWidget inviteFriendWidget;
    public UILabel numFriendsRemaining;

    [Header("Tweens")]
    public UIPlayTween playTween;

    /// <summary>
    /// These three lists hold every entry this panel created, so a later Init can detach their
    /// buttons and destroy them.
    /// </summary>
    private List<FriendListAcceptedEntry> acceptedFriendEntries;
    private List<FriendListPendingEntry> inPendingFriendEntries;
    private List<FriendListPendingEntry> outPendingFriendEntries;
    /// <summary>
    /// The previous and current headers tell RefreshScrollview which column to fade out and which
    /// to fade in. They are equal when nothing changed.
    /// </summary>
    private GameObject currentColumnHeader;
    private GameObject previousColumnHeader;
    /// <summary>
    /// The last sort button pressed, which decides whether the next press flips the direction or
    /// resets it.
    /// </summary>
    private GameObject currentSortButton;

    public int columnFadeOutTweenGroup = 101;
    public int columnFadeInTweenGroup = 102;

    /// <summary>
    /// Multiplies every comparator result. At -1, levels and scores sort high to low and names sort
    /// A to Z. At 1, both orders are reversed.
    /// </summary>
    private int sortMultiplier = -1;

    /// <summary>
    /// The one listener returned by CreateClickListener. Entry buttons are attached to and detached
    /// from it as entries come and go.
    /// </summary>
    private ClickListener c = new ClickListener();
    #endregion

    public static FriendListPanel Create() {
        FriendListPanel panel = PanelHelper.Create<FriendListPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClickListener() {
        c.Attach(this.nameSortButton);
        c.Attach(this.levelSortButton);
        c.Attach(this.leagueSortButton);
        c.Attach(this.scoreSortButton);
        c.Attach(this.actionsSortButton);
        c.Attach(this.recordSortButton);
        c.Attach(this.inviteFriendButton);
        // Attaches the buttons of entries that exist at this moment. Init attaches the entries it
        // creates itself.
        AddFriendButtons();
        return c;
    }

    /// <summary>
    /// Called at the start to initialize the friend entry list lists, create friend entries, and do some standard grid setup.
    /// </summary>
    public void Init(List<FriendResult> inPendingFriends, List<FriendResult> outPendingFriends, List<FriendResult> acceptedFriends) {
        // Runs first, so a repeated Init destroys the old entries before new ones are added to the
        // same grids.
        ClearFriendEntryLists();
        SetGrids(inPendingFriends, outPendingFriends);
        CreateFriendEntryList(inPendingFriends, outPendingFriends, acceptedFriends);
        AddFriendButtons();

        // The invite widget and its count are shown only while at least one friend slot is open.
        int numFriendsLeft = FriendLogic.NumberOfOpenFriendsSlots;
        if (numFriendsLeft > 0) {
            inviteFriendWidget.gameObject.SetActive(true);
            numFriendsRemaining.text = numFriendsLeft.ToString();
        }
        else {
            inviteFriendWidget.gameObject.SetActive(false);
        }

        // Every Init returns to name sorting and the name header, but sortMultiplier and
        // currentSortButton keep their previous values.
        this.acceptedFriendListEntryGrid.onCustomSort = SortByName;
        // On the first Init the previous header is null, so only the fade-in plays. On a later
        // Init with the name header already current, no fade plays at all.
        this.previousColumnHeader = this.currentColumnHeader;
        this.currentColumnHeader = this.nameColumn;
        StartCoroutine(RefreshScrollview());
    }

    private void UpdateAnchors() {
        // The column highlight sprites are stretched down to the bottom locator of the last
        // accepted row. With no accepted friends their anchors are left unchanged.
        List<Transform> friendTransforms = this.acceptedFriendListEntryGrid.GetChildList();
        if (friendTransforms.Count == 0) {
            return;
        }
        GameObject lastFriend = friendTransforms[friendTransforms.Count - 1].gameObject;
        FriendListAcceptedEntry lastFriendEntry = lastFriend.GetComponent<FriendListAcceptedEntry>();

        UpdateAnchorForColumnSprite(nameColumnSprite, lastFriendEntry.bottomLocator.transform);
        UpdateAnchorForColumnSprite(levelColumnSprite, lastFriendEntry.bottomLocator.transform);
        UpdateAnchorForColumnSprite(leagueColumnSprite, lastFriendEntry.bottomLocator.transform);
        UpdateAnchorForColumnSprite(scoreColumnSprite, lastFriendEntry.bottomLocator.transform);
        UpdateAnchorForColumnSprite(actionsColumnSprite, lastFriendEntry.bottomLocator.transform);
        UpdateAnchorForColumnSprite(scoreColumnSprite, lastFriendEntry.bottomLocator.transform);
        UpdateAnchorForColumnSprite(recordsColumnSprite, lastFriendEntry.bottomLocator.transform);
    }

    private void UpdateAnchorForColumnSprite(UISprite columnSprite, Transform bottomAnchor) {
        columnSprite.bottomAnchor.target = bottomAnchor;
        columnSprite.ResetAndUpdateAnchors();
    }

    private IEnumerator RefreshScrollview() {
        // Waits for the OneTick coroutine on the accepted grid before anchoring, so the child list
        // read in UpdateAnchors reflects the entries just added.
        yield return StartCoroutine(this.OneTick(this.acceptedFriendListEntryGrid));

        UpdateAnchors();

        // The three grids and the table are laid out again, and the scroll view then goes back to
        // its start position.
        this.acceptedFriendListEntryGrid.Reposition();
        this.inPendingFriendListEntryGrid.Reposition();
        this.outPendingFriendListEntryGrid.Reposition();
        this.friendListTable.Reposition();
        this.friendListScrollView.ResetPosition();
        // Pressing the same column twice changes only the order, so the header fade is skipped.
        if (this.previousColumnHeader == this.currentColumnHeader) {
            yield break;
        }

        // The fade-out is skipped when there was no earlier header, as on the first Init.
        if (this.previousColumnHeader != null) {
            this.playTween.tweenGroup = this.columnFadeOutTweenGroup;
            this.playTween.tweenTarget = this.previousColumnHeader;
            this.playTween.Play(true);
        }

        this.playTween.tweenGroup = this.columnFadeInTweenGroup;
        this.playTween.tweenTarget = this.currentColumnHeader;
        this.playTween.Play(true);
    }

    /// <summary>
    /// Only the six column buttons count, so the invite button and the entry buttons return false.
    /// </summary>
    public bool ObjectIsSortButton(GameObject go) {
        if (go == this.nameSortButton || go == this.levelSortButton || go == this.leagueSortButton ||
            go == this.scoreSortButton || go == this.actionsSortButton || go == this.recordSortButton) {
            return true;
        }

        return false;
    }

    public void SortList(GameObject buttonPressed) {
        // If the pressed object is not a sort button, the comparator and header stay the same, so
        // the fade is skipped, but the direction logic below still runs.
        this.previousColumnHeader = this.currentColumnHeader;
        if (buttonPressed == this.nameSortButton) {
            acceptedFriendListEntryGrid.onCustomSort = SortByName;
            this.currentColumnHeader = nameColumn;
        }
        else if (buttonPressed == this.levelSortButton) {
            acceptedFriendListEntryGrid.onCustomSort = SortByLevel;
            this.currentColumnHeader = levelColumn;
        }
        else if (buttonPressed == this.leagueSortButton) {
            acceptedFriendListEntryGrid.onCustomSort = SortByLeague;
            this.currentColumnHeader = leagueColumn;
        }
        else if (buttonPressed == this.recordSortButton) {
            acceptedFriendListEntryGrid.onCustomSort = SortByRecord;
            this.currentColumnHeader = recordsColumn;
        }
        else if (buttonPressed == this.scoreSortButton) {
            acceptedFriendListEntryGrid.onCustomSort = SortByScore;
            this.currentColumnHeader = scoreColumn;
        }
        else if (buttonPressed == this.actionsSortButton) {
            acceptedFriendListEntryGrid.onCustomSort = SortByActions;
            this.currentColumnHeader = actionsColumn;
        }

        // Example: pressing level sets -1, pressing level again sets 1, and pressing name then
        // resets to -1.
        this.sortMultiplier = buttonPressed == this.currentSortButton ? this.sortMultiplier * -1 : -1;
        this.currentSortButton = buttonPressed;
        StartCoroutine(RefreshScrollview());
    }

    //-----------------------------
    //          Init Helpers
    //-----------------------------
    #region Init Helpers

    private void ClearFriendEntryLists() {
        // The lists are created on the first call. On later calls every entry already in them is
        // detached, destroyed and cleared.
        if (acceptedFriendEntries == null) {
            acceptedFriendEntries = new List<FriendListAcceptedEntry>();
        }
        else {
            RemoveAcceptedFriendButtons();
        }

        if (inPendingFriendEntries == null) {
            inPendingFriendEntries = new List<FriendListPendingEntry>();
        }
        else {
            RemovePendingFriendButtons(inPendingFriendEntries);
        }

        if (outPendingFriendEntries == null) {
            outPendingFriendEntries = new List<FriendListPendingEntry>();
        }
        else {
            RemovePendingFriendButtons(outPendingFriendEntries);
        }
    }

    private void SetGrids(List<FriendResult> inPendingFriends, List<FriendResult> outPendingFriends) {
        // A pending grid with no entries is hidden, so the table does not leave space for it.
        inPendingFriendListEntryGrid.gameObject.SetActive(inPendingFriends.Count > 0);
        outPendingFriendListEntryGrid.gameObject.SetActive(outPendingFriends.Count > 0);
    }

    private void CreateFriendEntryList(List<FriendResult> inPendingFriends, List<FriendResult> outPendingFriends, List<FriendResult> acceptedFriends) {
        int acceptedFriendsCount = acceptedFriends.Count;
        for (int k = 0; k < acceptedFriendsCount; k++) {
            // The index is used only to name the GameObject, so the three groups repeat the names
            // "friend0", "friend1" and so on.
            this.acceptedFriendEntries.Add(CreateAcceptedFriendEntry(acceptedFriends[k], k));
        }

        int inPendingFriendsCount = inPendingFriends.Count;
        for (int k = 0; k < inPendingFriendsCount; k++) {
            this.inPendingFriendEntries.Add(CreatePendingFriendEntry(inPendingFriends[k], k, FriendListPendingEntry.PendingType.Incoming));
        }

        int outPendingFriendsCount = outPendingFriends.Count;
        for (int k = 0; k < outPendingFriendsCount; k++) {
            this.outPendingFriendEntries.Add(CreatePendingFriendEntry(outPendingFriends[k], k, FriendListPendingEntry.PendingType.Outgoing));
        }
    }

    private FriendListAcceptedEntry CreateAcceptedFriendEntry(FriendResult friend, int index) {
        FriendListAcceptedEntry entry = CreateAcceptedListEntry();
        entry.InitFriend(friend);
        entry.gameObject.name = "friend" + index;

        return entry;
    }

    private FriendListAcceptedEntry CreateAcceptedListEntry() {
        GameObject newFriendListEntryGO = NGUITools.AddChild(this.acceptedFriendListEntryGrid.gameObject, this.friendListEntryPrefab.gameObject);
        FriendListAcceptedEntry entry = newFriendListEntryGO.GetComponent<FriendListAcceptedEntry>();
        return entry;
    }

    private FriendListPendingEntry CreatePendingFriendEntry(FriendResult friend, int index, FriendListPendingEntry.PendingType pendingType) {
        FriendListPendingEntry entry = CreatePendingListEntry(pendingType);
        entry.InitFriend(friend, pendingType);
        entry.gameObject.name = "friend" + index;

        return entry;
    }

    private FriendListPendingEntry CreatePendingListEntry(FriendListPendingEntry.PendingType pendingType) {
        // The pending type decides which grid the entry is parented to. InitFriend gets the same
        // type.
        UIGrid entryGrid = pendingType == FriendListPendingEntry.PendingType.Incoming ? inPendingFriendListEntryGrid : outPendingFriendListEntryGrid;
        GameObject newFriendListEntryGO = NGUITools.AddChild(entryGrid.gameObject, this.friendListPendingEntryPrefab.gameObject);
        FriendListPendingEntry entry = newFriendListEntryGO.GetComponent<FriendListPendingEntry>();
        return entry;
    }
    #endregion

    //-----------------------------
    //       Button Helpers
    //-----------------------------
    #region Button Helpers
    private void AddFriendButtons() {
        AddAcceptedFriendButtons();
        AddPendingFriendButtons(this.inPendingFriendEntries);
        AddPendingFriendButtons(this.outPendingFriendEntries);
    }

    private void AddAcceptedFriendButtons() {
        foreach (FriendListAcceptedEntry entry in acceptedFriendEntries) {
            c.Attach(entry.teamInfoButton);
            c.Attach(entry.actionsButton.button);
            c.Attach(entry.removeFriendButton.button);
        }
    }

    private void AddPendingFriendButtons(List<FriendListPendingEntry> entryList) {
        foreach (FriendListPendingEntry entry in entryList) {
            // All four action buttons of every pending entry are attached, whatever its pending
            // type.
            c.Attach(entry.acceptButton.button);
            c.Attach(entry.denyButton.button);
            c.Attach(entry.cancelButton.button);
            c.Attach(entry.blockButton.button);
            c.Attach(entry.teamInfoButton);
        }
    }

    private void RemoveAcceptedFriendButtons() {
        foreach (FriendListAcceptedEntry entry in acceptedFriendEntries) {
            c.Detach(entry.teamInfoButton);
            c.Detach(entry.actionsButton.button);
            c.Detach(entry.removeFriendButton.button);
            // Buttons are detached before the entry is destroyed, so the listener keeps no
            // reference to destroyed buttons.
            Destroy(entry.gameObject);
        }
        // The list is cleared after the loop, not inside it, because a list cannot change while
        // foreach runs over it.
        acceptedFriendEntries.Clear();
    }

    private void RemovePendingFriendButtons(List<FriendListPendingEntry> entryList) {
        foreach (FriendListPendingEntry entry in entryList) {
            c.Detach(entry.teamInfoButton);
            c.Detach(entry.acceptButton.button);
            c.Detach(entry.denyButton.button);
            c.Detach(entry.blockButton.button);
            c.Detach(entry.cancelButton.button);
            Destroy(entry.gameObject);
        }
        entryList.Clear();
    }
    #endregion

    //-----------------------------
    //          Sorting
    //-----------------------------
    #region Sorting
    int SortByName(Transform a, Transform b) {
        FriendListAcceptedEntry aFriendEntry = a.GetComponent<FriendListAcceptedEntry>();
        FriendListAcceptedEntry bFriendEntry = b.GetComponent<FriendListAcceptedEntry>();

        // The name result is multiplied by -sortMultiplier, unlike the others. At the default -1
        // this gives string.Compare times 1, so "Ace" sorts before "Bee".
        return string.Compare(aFriendEntry.sortData.sortName, bFriendEntry.sortData.sortName) * -sortMultiplier;
    }

    int SortByLevel(Transform a, Transform b) {
        FriendListAcceptedEntry aFriendEntry = a.GetComponent<FriendListAcceptedEntry>();
        FriendListAcceptedEntry bFriendEntry = b.GetComponent<FriendListAcceptedEntry>();

        // Example at the default -1: levels 5 and 3 give (5 - 3) * -1 = -2, so level 5 sorts
        // first.
        return (aFriendEntry.sortData.sortLevel - bFriendEntry.sortData.sortLevel) * sortMultiplier;
    }

    int SortByLeague(Transform a, Transform b) {
        FriendListAcceptedEntry aFriendEntry = a.GetComponent<FriendListAcceptedEntry>();
        FriendListAcceptedEntry bFriendEntry = b.GetComponent<FriendListAcceptedEntry>();

        // The league values are cast to int so they can be subtracted. The league with the larger
        // value comes first at the default direction.
        return ((int)aFriendEntry.sortData.sortLeague - (int)bFriendEntry.sortData.sortLeague) * sortMultiplier;
    }

    int SortByRecord(Transform a, Transform b) {
        FriendListAcceptedEntry aFriendEntry = a.GetComponent<FriendListAcceptedEntry>();
        FriendListAcceptedEntry bFriendEntry = b.GetComponent<FriendListAcceptedEntry>();

        return (aFriendEntry.sortData.sortRecord - bFriendEntry.sortData.sortRecord) * sortMultiplier;
    }

    int SortByScore(Transform a, Transform b) {
        FriendListAcceptedEntry aFriendEntry = a.GetComponent<FriendListAcceptedEntry>();
        FriendListAcceptedEntry bFriendEntry = b.GetComponent<FriendListAcceptedEntry>();

        return (aFriendEntry.sortData.sortScore - bFriendEntry.sortData.sortScore) * sortMultiplier;
    }

    int SortByActions(Transform a, Transform b) {
        FriendListAcceptedEntry aFriendEntry = a.GetComponent<FriendListAcceptedEntry>();
        FriendListAcceptedEntry bFriendEntry = b.GetComponent<FriendListAcceptedEntry>();

        return (aFriendEntry.sortData.sortActions - bFriendEntry.sortData.sortActions) * sortMultiplier;
    }
    #endregion
}
