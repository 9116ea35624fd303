/*
 * Shows the clubhouse search UI: a name input, an open-only toggle, a sortable results grid and
 * fade tweens. DisplaySearchResult rebuilds the grid each time. It destroys the old entries, makes
 * one entry per returned clubhouse, then applies the current sort key and direction. The entry
 * buttons are attached to the same ClickListener field that CreateClicklistener returns, so the
 * caller holding that listener also gets clicks from entries added later. Sorting works by
 * renaming each entry's transform to a rising number and letting the grid order its children
 * alphabetically. Each sort key keeps its own reverse flag, so switching keys restores that key's
 * earlier direction.
 */
using UnityEngine;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class ClubhouseSearchPanel : BasePanel
{
    [Header("Prefabs")]
    public GameObject searchEntryPrefab;

    [Header("Inputs")]
    public UIInput nameInput;

    [Header("Toggle")]
    public UIToggle openOnlyToggle;

    [Header("Buttons")]
    public UIButton searchButton;
    public UIButton sortNameButton;
    public UIButton sortMemberCountButton;
    public UIButton sortJoinAvailabilityButton;

    [Header("ScrollView")]
    public UIScrollView searchResultScrollView;
    public UIGrid searchResultsGrid;

    [Header("Tweens")]
    public UIPlayTween playTween;
    /// <summary>
    /// Fade in and fade out play this single group forward and in reverse.
    /// </summary>
    public int panelAlphaTweenGroup = 10;

    [Header("Sort Direction Sprites")]
    public UISprite nameSortDirectionSprite;
    public UISprite memberCountSortDirectionSprite;
    public UISprite joinAvailabilitySortDirectionSprite;

    private ClubhouseSort clubhouseSort = new ClubhouseSort();
    private List<ClubhouseSearchResultEntry> allSearchEntries = new List<ClubhouseSearchResultEntry>();
    /// <summary>
    /// Starts at the enum's default value until a sort button is pressed.
    /// </summary>
    private ClubhouseSort.SortType currentSortType;
    private bool isNameSortReversed;
    private bool isMemberCountSortReversed;
    private bool isJoinAvailabilitySortReversed;
    /// <summary>
    /// This one listener is shared by the search button and every result entry; it lives as long as
    /// the panel.
    /// </summary>
    private ClickListener clickListener = new ClickListener();

    public static ClubhouseSearchPanel Create()
    {
        return PanelHelper.Create<ClubhouseSearchPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void Init(int maxMemberCount)
    {
        nameInput.defaultText = StringTable.GetExpandedString("clubhouse.defaultSearchText");
        nameInput.defaultColor = Color.white;
        // Each call adds another set of sort-button delegates; OnDestroy clears those buttons'
        // onClick lists.
        ConfigureSortButtons();
    }

    public ClickListener CreateClicklistener()
    {
        // Returns the shared field rather than a new listener, so entries attached later in
        // DisplaySearchResult report through the same instance.
        clickListener.Attach(searchButton);
        return clickListener;
    }

    public bool HasEmptyName { get { return string.IsNullOrEmpty(nameInput.value); } }

    public void DisplaySearchResult(ClubhouseListResult searchResult)
    {
        ClearEntries();
        CreateEntries(searchResult);
        // A new result keeps the user's chosen key and direction instead of resetting to a default
        // order.
        SortEntries( allSearchEntries, currentSortType, IsSortDirectionReversed(currentSortType));
    }

    public void ClubhousePending(ClubhouseMemberResult clubhouseResult)
    {
        // Entries are matched by clubhouse id; an id with no visible entry is ignored.
        ClubhouseSearchResultEntry entry = allSearchEntries.Find(ch => ch.Clubhouse.id == clubhouseResult.clubhouseId);
        if (entry == null) {
            return;
        }

        entry.SetPending();
    }

    public void FadeOut()
    {
        playTween.tweenGroup = panelAlphaTweenGroup;
        playTween.Play(false);
    }

    public void FadeIn()
    {
        playTween.tweenGroup = panelAlphaTweenGroup;
        playTween.Play(true);
    }

    public void MarkEntryAsPending(long id)
    {
        // Same lookup and effect as ClubhousePending, keyed by a raw id instead of a member
        // result.
        ClubhouseSearchResultEntry entry = allSearchEntries.Find(se => se.Clubhouse.id == id);
        if (entry == null) {
            return;
        }

        entry.SetPending();
    }

    public void OnPressSortButton(ClubhouseSort.SortType sortType)
    {
        // Pressing a different key only switches to it, keeping that key's stored direction;
        // pressing the active key again flips its direction.
        if (currentSortType != sortType)
        {
            currentSortType = sortType;
        }
        else
        {
            UISprite spriteToFlip;
            switch (sortType)
            {
                case ClubhouseSort.SortType.Name:
                    isNameSortReversed = !isNameSortReversed;
                    spriteToFlip = nameSortDirectionSprite;
                    break;
                case ClubhouseSort.SortType.MemberCount:
                    isMemberCountSortReversed = !isMemberCountSortReversed;
                    spriteToFlip = memberCountSortDirectionSprite;
                    break;
                case ClubhouseSort.SortType.JoinAvailability:
                    isJoinAvailabilitySortReversed = !isJoinAvailabilitySortReversed;
                    spriteToFlip = joinAvailabilitySortDirectionSprite;
                    break;
                default:
                    // Unknown sort types log and return before any sorting, so the grid keeps its
                    // current order.
                    Debug.LogError("enum value of " + sortType + " is not recognized");
                    return;
            }

            // The arrow sprite flips vertically while the direction is reversed and is unflipped
            // otherwise, so it always follows the flag.
            if (IsSortDirectionReversed(sortType))
            {
                spriteToFlip.flip = UIBasicSprite.Flip.Vertically;
            }
            else
            {
                spriteToFlip.flip = UIBasicSprite.Flip.Nothing;
            }
        }

        SortEntries( allSearchEntries, currentSortType, IsSortDirectionReversed(currentSortType));
    }

    private bool IsSortDirectionReversed(ClubhouseSort.SortType sortType)
    {
        switch (sortType)
        {
            case ClubhouseSort.SortType.Name:
                return isNameSortReversed;
            case ClubhouseSort.SortType.MemberCount:
                return isMemberCountSortReversed;
            case ClubhouseSort.SortType.JoinAvailability:
                return isJoinAvailabilitySortReversed;
            default:
                Debug.LogError("enum value of " + sortType + " is not recognized");
                // Unknown types fall back to the normal, non-reversed direction.
                return false;
        }
    }

    private void ClearEntries()
    {
        foreach (var entry in allSearchEntries)
        {
            // Entries are detached before being destroyed so the shared listener keeps no
            // references to destroyed objects.
            DetachEntryButtons(entry);
            Destroy(entry.gameObject);
        }

        allSearchEntries.Clear();
    }

    private void AttachEntryButtons(ClubhouseSearchResultEntry entry)
    {
        // The entry's own GameObject is attached as well as its join and apply buttons, so a tap
        // on the row itself also reaches the listener.
        clickListener.Attach(entry.gameObject);
        clickListener.Attach(entry.joinButton);
        clickListener.Attach(entry.applyButton);
    }

    private void DetachEntryButtons(ClubhouseSearchResultEntry entry)
    {
        clickListener.Detach(entry.gameObject);
        clickListener.Detach(entry.joinButton);
        clickListener.Detach(entry.applyButton);
    }

    private void CreateEntries(ClubhouseListResult searchResult)
    {
        foreach (ClubhouseResult clubhouseResult in searchResult.clubhouses)
        {
            GameObject entryGo = NGUITools.AddChild(searchResultsGrid.gameObject, searchEntryPrefab);
            ClubhouseSearchResultEntry entry = entryGo.GetComponent<ClubhouseSearchResultEntry>();
            // Each entry receives the list of pending ids, so it can mark itself pending from the
            // start.
            entry.Init(clubhouseResult, searchResult.pendingClubhouseIds);
            AttachEntryButtons(entry);

            allSearchEntries.Add(entry);
        }
    }

    private void SortEntries(List<ClubhouseSearchResultEntry> entriesToSort, ClubhouseSort.SortType sortType, bool isReversedOrder)
    {
        List<Transform> sortedResults = clubhouseSort.SortClubhouseSearchResults(entriesToSort, sortType, isReversedOrder);
        // Starting at 10 keeps the names two digits long for the first 90 entries, e.g. 10, 11,
        // 12, so alphabetic order on the names matches the order returned by the sort.
        int sortIndex = 10;
        foreach (var sortedEntryTransform in sortedResults)
        {
            sortedEntryTransform.name = sortIndex.ToString();
            ++sortIndex;
        }
        // Setting alphabetic sorting makes the grid order children by the names just written;
        // repositioning is then left to the OneTick coroutine.
        searchResultsGrid.sorting = UIGrid.Sorting.Alphabetic;
        StartCoroutine(OneTick(searchResultsGrid));
    }

    private void ConfigureSortButtons()
    {
        EventDelegate.Add(sortNameButton.onClick, () => OnPressSortButton(ClubhouseSort.SortType.Name));
        EventDelegate.Add(sortMemberCountButton.onClick, () => OnPressSortButton(ClubhouseSort.SortType.MemberCount));
        EventDelegate.Add(sortJoinAvailabilityButton.onClick, () => OnPressSortButton(ClubhouseSort.SortType.JoinAvailability));
    }

    private void DeconfigureSortButtons()
    {
        // Clear removes every delegate on these buttons, including any that were added outside
        // this panel.
        sortNameButton.onClick.Clear();
        sortMemberCountButton.onClick.Clear();
        sortJoinAvailabilityButton.onClick.Clear();
    }

    private void OnDestroy()
    {
        DeconfigureSortButtons();
    }
}
