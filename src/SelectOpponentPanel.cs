/*
 * Shows the suggested opponents from GameData in fixed locator spots and animates them in one
 * after another. They animate out again when the list is refreshed or a team is picked. InitPanel
 * replaces the entries and sets the league logo, name and refresh price. Each new entry's buttons
 * are attached one frame later, so CreateClicklistener must have run by then. RefreshOpponents
 * runs hide, rebuild and show strictly in sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SelectOpponentPanel : BasePanel {
    [Header("Prefabs")]
    public GameObject opponentEntryPrefab;

    [Header("Buttons")]
    public UIButton newOpponentsButton;

    [Header("Labels")]
    public UILabel opponentRefreshPrice;

    [Header("LeagueData")]
    public LeagueLogoEntry leagueLogo;
    public UILabel leagueName;

    [Header("EntryLocators")]
    public List<GameObject> entryLocators;

    //Delegates
    ClickListener c;

    List<SelectOpponentEntry> opponents = new List<SelectOpponentEntry>();

    public static SelectOpponentPanel Create() {
        return PanelHelper.Create<SelectOpponentPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void Init(GameData gameData) {
        InitPanel(gameData);
        StartCoroutine(ShowOpponents());
    }

    public ClickListener CreateClicklistener() {
        c = new ClickListener();
        c.Attach(newOpponentsButton);
        return c;
    }

    public IEnumerator RefreshOpponents(GameData gameData) {
        // Old entries finish animating out before the rebuild destroys them.
        yield return StartCoroutine(HideOpponents(opponents));
        InitPanel(gameData);

        yield return StartCoroutine(ShowOpponents());
    }

    public IEnumerator Exit(long teamSelectedId) {
        List<SelectOpponentEntry> nonSelectedEntries = new List<SelectOpponentEntry>();
        foreach (SelectOpponentEntry entry in opponents) {
            // Every entry except the chosen team's is animated out; the chosen one stays.
            if (entry.Opponent.team.teamId != teamSelectedId) {
                nonSelectedEntries.Add(entry);
            }
        }

        yield return StartCoroutine(HideOpponents(nonSelectedEntries));
    }

    public void ActivateNewOpponents() {
        newOpponentsButton.isEnabled = true;
    }

    public void DeactivateNewOpponents() {
        newOpponentsButton.isEnabled = false;
    }

    void InitPanel(GameData gameData) {
        CreateEntries(gameData);
        SetLeague();
        SetNewOpponentButton();
    }
    void AttachOpponents() {
        foreach (SelectOpponentEntry entry in opponents) {
            c.Attach(entry.opponentButton.button);
            c.Attach(entry.teamInfoButton.infoButton);
        }
    }

    void DetachOpponents() {
        foreach (SelectOpponentEntry entry in opponents) {
            c.Detach(entry.opponentButton.button);
            c.Detach(entry.teamInfoButton.infoButton);
        }
    }

    void ClearEntries() {
        DetachOpponents();

        for (int i = 0; i < opponents.Count; i++) {
            // Hiding removes the entry from view at once, since Destroy only takes effect at the
            // end of the frame.
            opponents[i].gameObject.SetActive(false);
            Destroy(opponents[i].gameObject);
        }
        opponents.Clear();
    }

    void CreateEntries(GameData gameData) {
        ClearEntries();

        // Opponent i goes under entryLocators[i], so there must be at least as many locators as
        // suggested opponents.
        for (int i = 0; i < gameData.suggestedOpponents.Count; i++) {
            GameObject newEntryGo = NGUITools.AddChild(entryLocators[i], opponentEntryPrefab);
            newEntryGo.name = (i + 1).ToString() + "Opponent";
            SelectOpponentEntry entry = newEntryGo.GetComponent<SelectOpponentEntry>();

            entry.Init(gameData, gameData.suggestedOpponents[i]);
            opponents.Add(entry);
        }
        StartCoroutine(AttachNewOpponents());
    }

    IEnumerator AttachNewOpponents() {
        yield return 1;
        AttachOpponents();
    }

    IEnumerator ShowOpponents() {
        // After a 0.25 s start delay, each entry enters 0.1 s after the previous one.
        yield return new WaitForSeconds(0.25f);
        float tweenOnDelay = 0.1f;

        foreach (SelectOpponentEntry entry in opponents) {
            entry.Enter();
            yield return new WaitForSeconds(tweenOnDelay);
        }
    }

    IEnumerator HideOpponents(List<SelectOpponentEntry> entries) {
        float tweenDelay = 0.15f;
        // Each exit starts 0.15 s after the one before, and only the last is awaited. Example:
        // three entries start exiting at about 0.15, 0.3 and 0.45 s, and the coroutine ends when
        // the third reports completion. An empty list ends at once.
        int totalCount = entries.Count - 1;
        for (int i = 0; i < entries.Count; i++) {
            yield return new WaitForSeconds(tweenDelay);
            if (i < totalCount) {
                entries[i].ExitUnselected(null);
            } else {
                bool waitForThisOne = true;
                entries[i].ExitUnselected(() => { waitForThisOne = false; });

                while (waitForThisOne) {
                    yield return null;
                }
            }
        }
    }

    void SetLeague() {
        LeagueLogic.SetLeague(leagueLogo);
        leagueName.text = LeagueLogic.LeagueName;
    }

    void SetNewOpponentButton() {
        opponentRefreshPrice.text = UserLogic.NewOpponentsAmount.ToString();
    }

}
