/*
 * Sortable list of small player entries, with a row of tab toggles that choose the sort column.
 * SetLineups must be called before Init, because it creates the PanelSort that Init, OnTabChange
 * and the DefaultTo methods use. Init picks the role's attribute icons and starts the first grid
 * re-sort. Entries are added one by one through CreateEntry, and every entry and tab toggle is
 * attached to the one ClickListener the panel holds. Each sort change assigns a PanelSort
 * comparison to the grid's custom sort and remembers which toggle it belongs to, so picking the
 * same tab again can change the sort multiplier.
 */
using Baseball.DAO.Results;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSelectListPanel : BasePanel {
    public GameObject entryPrefab;
    public GameObject tabParent;
    public UIScrollView scrollView;
    public UIGrid entryGrid;

    public UILabel titleLabel;

    [Header("Sprites")]
    public UISprite attrib1;
    public UISprite attrib1Highlight;
    public UISprite attrib2;
    public UISprite attrib2Highlight;
    public UISprite attrib3;
    public UISprite attrib3Highlight;

    [Header("Toggles")]
    public UIToggle nameToggle;
    public GameObject nameSelect;
    public UIToggle rankToggle;
    public GameObject rankSelect;
    public UIToggle positionToggle;
    public GameObject posSelect;
    public UIToggle streakToggle;
    public GameObject streakSelect;
    public UIToggle pointsToggle;
    public GameObject pointsSelect;
    public UIToggle readinessToggle;
    public GameObject readinessSelect;
    public UIToggle attribute1Toggle;
    public GameObject att1Select;
    public UIToggle attribute2Toggle;
    public GameObject att2Select;
    public UIToggle attribute3Toggle;
    public GameObject att3Select;

    protected PlayerInfoEntryState playerInfoState;
    protected List<long> battingLineup;
    protected List<long> fieldingLineup;
    protected List<long> bench;

    [Header("FTE")]
    public GameObject FTEParent;

    protected PanelSort panelSort;

    List<PlayerSelectEntrySmall> allEntries = new List<PlayerSelectEntrySmall>();
    /// <summary>
    /// Created together with the panel, so entries added after CreateClickListener returns still
    /// report to the listener it handed out.
    /// </summary>
    ClickListener click = new ClickListener();

    /// <summary>
    /// Toggle of the sort currently applied; OnTabChange compares against it to detect a second
    /// press on the same tab.
    /// </summary>
    UIToggle curToggle;

    public ClickListener CreateClickListener() {
        // Every toggle found under tabParent's children is attached, and null ones are skipped.
        foreach (var toggle in tabParent.GetComponentsInChildren<UIToggle>()) {
            if (toggle != null) {
				click.Attach(toggle.gameObject);
			}
		}

        return click;
    }

    public void SetLineups(List<long> fieldingLineup, List<long> bench) {
        // Only the fielding lineup and the bench are passed to PanelSort.
        panelSort = new PanelSort(fieldingLineup, bench);
    }

    public void Init(PlayerRole role, List<PlayerResult> allPlayers) {
        // NGUI's grid uses onCustomSort only when sorting is set to Custom.
        entryGrid.sorting = UIGrid.Sorting.Custom;

        // Throws if SetLineups has not run yet, because panelSort is created there.
        panelSort.SetPlayerRole(role);

        // Roles other than Batter and Pitcher keep whatever sprites the prefab already has.
        if (role == PlayerRole.Batter) {
            SetBatterAttributeSprites();
        } else if (role == PlayerRole.Pitcher) {
            SetPitcherAttributeSprites();
        }

        StartCoroutine(OneTick(entryGrid));
    }

    void SetBatterAttributeSprites() {
        attrib1.spriteName = AtlasHelper.battingVisionSprite;
        attrib2.spriteName = AtlasHelper.battingPowerSprite;
        attrib3.spriteName = AtlasHelper.battingLuckSprite;

        attrib1Highlight.spriteName = AtlasHelper.battingVisionHighlightSprite;
        attrib2Highlight.spriteName = AtlasHelper.battingPowerHighlightSprite;
        attrib3Highlight.spriteName = AtlasHelper.battingLuckHighlightSprite;
    }

    void SetPitcherAttributeSprites() {
        attrib1.spriteName = AtlasHelper.pitchingFocusSprite;
        attrib2.spriteName = AtlasHelper.pitchingSpeedSprite;
        attrib3.spriteName = AtlasHelper.pitchingMojoSprite;

        attrib1Highlight.spriteName = AtlasHelper.pitchingFocusHighlightSprite;
        attrib2Highlight.spriteName = AtlasHelper.pitchingSpeedHighlightSprite;
        attrib3Highlight.spriteName = AtlasHelper.pitchingMojoHighlightSprite;
    }

    protected void DefaultToPositionSorting() {
        // Sets the initial sort without changing any toggle, so a later press on the position tab
        // counts as pressing the current tab.
        entryGrid.onCustomSort = panelSort.SortByPosition;
        curToggle = positionToggle;
    }

    protected void DefaultToReadinessSorting() {
        entryGrid.onCustomSort = panelSort.SortByReadiness;
        curToggle = readinessToggle;
    }

    public void CreateEntry(PlayerResult p, bool isInGame, LineupResult lineupToUse = null) {
        GameObject obj = NGUITools.AddChild(entryGrid.gameObject, entryPrefab);
		PlayerSelectEntrySmall playerSelectEntrySmall = obj.GetComponent<PlayerSelectEntrySmall>();
		playerSelectEntrySmall.isInGame = isInGame;
		// isInGame is set before Init. Each entry gets the panel's shared playerInfoState and the
		// optional lineup.
		playerSelectEntrySmall.Init(p, playerInfoState, lineupToUse);

		allEntries.Add(playerSelectEntrySmall);

        click.Attach(obj);
    }

    public void OnTabChange() {
        UIToggle previouslyChosenToggle = curToggle;
		HideSelection();

        // Toggles are checked in a fixed order and the first one that is on wins. If none is on,
        // curToggle and the sort stay as they were, no highlight is shown, and the check below
        // sees the same toggle as before.
        if (nameToggle != null && nameToggle.value) {
            nameSelect.SetActive(true);
            entryGrid.onCustomSort = panelSort.SortByName;
            curToggle = nameToggle;
        } else if (rankToggle != null && rankToggle.value) {
            rankSelect.SetActive(true);
            entryGrid.onCustomSort = panelSort.SortByRank;
            curToggle = rankToggle;
        } else if (positionToggle != null && positionToggle.value) {
			posSelect.SetActive(true);
			entryGrid.onCustomSort = panelSort.SortByPosition;
            curToggle = positionToggle;
        } else if (streakToggle != null && streakToggle.value) {
			streakSelect.SetActive(true);
			entryGrid.onCustomSort = panelSort.SortByStreak;
            curToggle = streakToggle;
        } else if (readinessToggle != null && readinessToggle.value) {
			readinessSelect.SetActive(true);
			entryGrid.onCustomSort = panelSort.SortByReadiness;
            curToggle = readinessToggle;
        } else if (pointsToggle != null && pointsToggle.value) {
			pointsSelect.SetActive(true);
			entryGrid.onCustomSort = panelSort.SortByPoints;
            curToggle = pointsToggle;
        } else if (attribute1Toggle != null && attribute1Toggle.value) {
			att1Select.SetActive(true);
			entryGrid.onCustomSort = panelSort.SortByAttribute1;
            curToggle = attribute1Toggle;
        } else if (attribute2Toggle != null && attribute2Toggle.value) {
			att2Select.SetActive(true);
			entryGrid.onCustomSort = panelSort.SortByAttribute2;
            curToggle = attribute2Toggle;
        } else if (attribute3Toggle != null && attribute3Toggle.value) {
			att3Select.SetActive(true);
			entryGrid.onCustomSort = panelSort.SortByAttribute3;
            curToggle = attribute3Toggle;
        }

        // Example: the position tab is active and the player taps it again, so
        // SetSortMultiplier(-1) is called; tapping rank instead resets the multiplier.
        if (curToggle == previouslyChosenToggle) {
            panelSort.SetSortMultiplier(-1);
        } else {
            panelSort.ResetSortMultiplier();
        }

        // The grid re-sort is started only after both the comparison and the multiplier are set.
        StartCoroutine(OneTick(entryGrid));
    }

    public void TrainingFTE() {
        FTEParent.SetActive(true);
    }

    /// <summary>
    /// Null highlights are skipped, so a panel may leave some of them unassigned.
    /// </summary>
    void HideSelection() {
        if (nameSelect != null) {
            nameSelect.SetActive(false);
        }
        if (posSelect != null) {
            posSelect.SetActive(false);
        }
        if (rankSelect != null) {
            rankSelect.SetActive(false);
        }
        if (streakSelect != null) {
			streakSelect.SetActive(false);
		}
        if (readinessSelect != null) {
            readinessSelect.SetActive(false);
        }
        if (att1Select != null) {
            att1Select.SetActive(false);
        }
        if (att2Select != null) {
            att2Select.SetActive(false);
        }
        if (att3Select != null) {
            att3Select.SetActive(false);
        }
    }

    void OnDestroy() {

    }
}
