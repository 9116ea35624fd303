/*
 * Builds a list of player skill entries and lets tab toggles choose how the grid orders them. Init
 * makes a PanelSort from the active user's fielding lineup and bench, adds one entry per player,
 * then InitVisuals switches the grid to custom sorting, selects the points tab and sets the three
 * attribute icons by role. OnTabChange shows the marker of the active tab, gives the grid the
 * matching PanelSort comparison, and reverses the order when the same tab is chosen twice in a
 * row. One ClickListener instance collects both the entries and the tabs.
 */
using UnityEngine;
using Baseball.DAO.Results;
using System.Collections.Generic;

public class SkillsPlayerSelectPanel : BasePanel
{
    public GameObject entryPrefab;
    public GameObject tabParent;
    public UIScrollView scrollView;
    public UIGrid entryGrid;
    public UILabel titleLabel;

    [Header("Sprites")]
    public UISprite attrib1;
    public UISprite attrib2;
    public UISprite attrib3;
    
    [Header("Toggles")]
    public UIToggle nameToggle;
    public GameObject nameSelect;
    public UIToggle rankToggle;
    public GameObject rankSelect;
    public UIToggle positionToggle;
    public GameObject posSelect;
    public UIToggle pointsToggle;
    public GameObject pointsSelect;
    
    protected List<long> battingLineup;
    protected List<long> fieldingLineup;
    protected List<long> bench;
    
    [Header("FTE")]
    public GameObject FTEParent;
    
    /// <summary>
    /// Every entry created by CreateEntryForSkills, in creation order.
    /// </summary>
    List<PlayerSkillEntrySmall> allEntries = new List<PlayerSkillEntrySmall>();
    /// <summary>
    /// Shared listener: CreateEntryForSkills attaches each entry as it is made, so the listener
    /// returned by CreateClickListener after Init holds the entries as well as the tabs.
    /// </summary>
    ClickListener click = new ClickListener();
    private UIToggle curToggle;
    private PanelSort panelSort;

    public static SkillsPlayerSelectPanel Create()
    {
        return PanelHelper.Create<SkillsPlayerSelectPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }
    /// <summary>
    /// Adds each toggle under tabParent to the shared listener and returns that same instance
    /// rather than a new one.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        foreach (UIToggle tab in tabParent.GetComponentsInChildren<UIToggle>())
        {
            if (tab != null)
            {
                click.Attach(tab.gameObject);
            }
        }
        return click;
    }
    
    public void Init(PlayerRole role, List<PlayerResult> allPlayers)
    {
        RosterResult roster = ApplicationSession.Instance.activeUser.roster;
        // PanelSort needs the role before any comparison runs, so SetPlayerRole follows straight
        // after construction.
        this.panelSort = new PanelSort(roster.fieldingLineup, roster.bench);
        this.panelSort.SetPlayerRole(role);

        foreach (PlayerResult player in allPlayers)
        {
            this.CreateEntryForSkills(player);
        }
        
        // Runs after every entry exists, so the first sort InitVisuals triggers covers the whole
        // list.
        this.InitVisuals(role);

        this.titleLabel.text = StringTable.GetExpandedString("choice.skills.title");
    }
    /// <summary>
    /// Turning the points toggle on and then calling OnTabChange makes the panel react exactly as a
    /// user tap would.
    /// </summary>
    public void DefaultToPointSorting()
    {
        this.pointsToggle.value = true;
        this.OnTabChange();
    }
    
    void CreateEntryForSkills(PlayerResult player)
    {
        GameObject obj = NGUITools.AddChild(this.entryGrid.gameObject, this.entryPrefab);
        PlayerSkillEntrySmall entry = obj.GetComponent<PlayerSkillEntrySmall>();
        entry.Init(player);
        this.allEntries.Add(entry);
        
        click.Attach(obj);
    }
    /// <summary>
    /// Tabs are checked in the order position, name, rank, points, and the first one that is on
    /// wins. If none is on, curToggle and the grid's comparison keep their old values, so the call
    /// counts as a repeat of the previous tab.
    /// </summary>
    public void OnTabChange()
    {
        // Captured before the branches overwrite curToggle, so a repeat of the same tab can be
        // detected.
        UIToggle lastToggle = this.curToggle;
        this.HideSelection();
        
        if (this.positionToggle != null && this.positionToggle.value)
        {
            this.posSelect.SetActive(true);
            this.entryGrid.onCustomSort = this.panelSort.SortByPosition;
            this.curToggle = this.positionToggle;
        }
        else if (this.nameToggle != null && this.nameToggle.value)
        {
            this.nameSelect.SetActive(true);
            this.entryGrid.onCustomSort = this.panelSort.SortBySkillName;
            this.curToggle = this.nameToggle;
        }
        else if (this.rankToggle != null && this.rankToggle.value)
        {
            this.rankSelect.SetActive(true);
            this.entryGrid.onCustomSort = this.panelSort.SortBySkillRank;
            this.curToggle = this.rankToggle;
        }
        else if (this.pointsToggle != null && this.pointsToggle.value)
        {
            this.pointsSelect.SetActive(true);
            this.entryGrid.onCustomSort = this.panelSort.SortByPoints;
            this.curToggle = this.pointsToggle;
        }

        // Example: points, then points again, gives a multiplier of -1 and reverses the order.
        // Points, then name, resets it. On the first call from DefaultToPointSorting, lastToggle
        // is null and curToggle becomes pointsToggle, so the multiplier is reset.
        if (this.curToggle == lastToggle)
        {
            panelSort.SetSortMultiplier(-1);
        }
        else
        {
            panelSort.ResetSortMultiplier();
        }
        
        // The grid is re-sorted through the OneTick coroutine, not in this call, so the new
        // comparison takes effect there.
        StartCoroutine(OneTick(entryGrid));
    }
    
    
    private void InitVisuals(PlayerRole role)
    {
        // Must be Custom before DefaultToPointSorting, otherwise the grid would not use the
        // onCustomSort comparison set in OnTabChange.
        this.entryGrid.sorting = UIGrid.Sorting.Custom;
        this.DefaultToPointSorting();
        // Roles other than Batter and Pitcher leave the attribute sprites unchanged.
        if (role == PlayerRole.Batter)
        {
            this.SetBatterAttributeSprites();
        }
        else if (role == PlayerRole.Pitcher)
        {
            this.SetPitcherAttributeSprites();
        }
        StartCoroutine(OneTick(entryGrid));
    }
    private void SetBatterAttributeSprites()
    {
        this.attrib1.spriteName = AtlasHelper.battingVisionSprite;
        this.attrib2.spriteName = AtlasHelper.battingPowerSprite;
        this.attrib3.spriteName = AtlasHelper.battingLuckSprite;
    }
    private void SetPitcherAttributeSprites()
    {
        this.attrib1.spriteName = AtlasHelper.pitchingFocusSprite;
        this.attrib2.spriteName = AtlasHelper.pitchingSpeedSprite;
        this.attrib3.spriteName = AtlasHelper.pitchingMojoSprite;
    }
    /// <summary>
    /// Each marker is null-checked, so any of the four may be left unassigned here.
    /// </summary>
    private void HideSelection()
    {
        if (this.nameSelect != null)
        {
            this.nameSelect.SetActive(false);
        }
        if (this.posSelect != null)
        {
            this.posSelect.SetActive(false);
        }
        if (this.rankSelect != null)
        {
            this.rankSelect.SetActive(false);
        }
        if (this.pointsSelect != null)
        {
            this.pointsSelect.SetActive(false);
        }
    }
}
