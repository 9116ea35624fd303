/*
 * Row for an accepted friend, or for the user's own team, in the friend list. InitFriend runs a
 * fixed series of setup steps. These toggle sections depending on whether the row is the user's
 * team, fill in league, record and score, and compute sort keys. It then starts a coroutine that
 * swaps between the entry view and the game-details view on button clicks. Last, the base class
 * sets the team name and logo.
 */
using System.Collections;

using Baseball.DAO.Results;

using UnityEngine;

using TORRIFEN.Extensions;


public class FriendListAcceptedEntry : FriendListEntry
{
    [Header("Sections")]
    public GameObject entryDetailsSection;
    public GameObject gameDetailsSection;

    [Header("Local Player")]
    public GameObject localPlayer;
    public UILabel teamNamePlayer;

    [Header("Friend Player")]
    public GameObject friendPlayer;
    public GameObject closeButton;
    public FriendshipStateUpdateButton removeFriendButton;

    [Header("Shared")]
    public UILabel level;

    [Header("League")]
    public GameObject leagueSection;
    public LeagueLogoEntryLocator leagueLogo;
    public UILabel leagueStanding;

    [Header("Record")]
    public GameObject versusSection;
    public UILabel recordLabel;

    [Header("VS-All")]
    public GameObject versusAllSection;
    public UILabel vsAll;

    [Header("Score")]
    public GameObject scoreSection;
    public UILabel scoreLabel;
    public UIButton gameDetailsButton;

    [Header("Actions")]
    public GameObject actionsSection;
    public FriendViewButton actionsButton;
    public GameObject actionsPip;

    [Header("GameDetails")]
    public GameDetails gameDetails;
    public UIButton closeDetailsButton;
    public UIGrid inningGrid;
    public UIGrid rheGrid;

    public SortData sortData;
    /// <summary>
    /// Per-row sort keys, filled by SetSorting; sortPosition is not assigned in this class and
    /// stays 0.
    /// </summary>
    public struct SortData
    {
        public string sortName;
        public int sortLevel;
        public LeagueDivision sortLeague;
        public int sortPosition;
        public int sortScore;
        public int sortRecord;
        public int sortActions;
    }

    public override void InitFriend(FriendResult friend)
    {
        SetLeague(friend);
        SetActions(friend);
        SetBasicTeamData(friend);
        SetRecord(friend);
        SetScoreSection(friend);
        SetSorting(friend);
        StartCoroutine(GameDetails());

        base.InitFriend(friend);
    }

    private void SetLeague(FriendResult friend)
    {
        var hasLeagueDivision = friend.leagueDivision != null;
        leagueSection.SetActive(hasLeagueDivision);
        if (!hasLeagueDivision) { return; }

        // A missing position shows "N/A"; otherwise the number is formatted as an ordinal.
        leagueStanding.text = friend.leaguePosition != null ? friend.leaguePosition.Value.Ordinal() : "N/A";
        LeagueLogoEntry.Create(friend.leagueDivision.Value, leagueLogo);
    }

    private void SetActions(FriendResult friend)
    {
        var isUserTeam = FriendLogic.IsUserTeam(friend.teamId);
        actionsSection.SetActive(!isUserTeam);
        // The user's own row has no actions section, so the actions button is left unassigned.
        if (isUserTeam) { return; }

        actionsButton.friend = friend;
        // The pip shows when a game action is pending or there are unread messages.
        actionsPip.SetActive(FriendLogic.HasPendingGameActionForFriend(friend) || friend.hasUnreadMessages);
    }

    private void SetBasicTeamData(FriendResult friend)
    {
        var isUserTeam = FriendLogic.IsUserTeam(friend.teamId);
        localPlayer.SetActive(isUserTeam);
        friendPlayer.SetActive(!isUserTeam);
        closeButton.SetActive(!isUserTeam);
        removeFriendButton.gameObject.SetActive(!isUserTeam);
        // The friend is assigned even when the button is hidden on the user's own row.
        removeFriendButton.friend = friend;

        teamNamePlayer.text = friend.name;
        level.text = friend.level.ToString();
    }

    private void SetRecord(FriendResult friend)
    {
        var isLocalPlayer = FriendLogic.IsUserTeam(friend.teamId);

        versusSection.SetActive(!isLocalPlayer);
        versusAllSection.SetActive(isLocalPlayer);

        // Missing wins or losses count as 0; for example, 5 wins and null losses give "5-0". Both
        // labels get the same text, and the user-team check decides which one is visible.
        var wins = friend.wins != null ? friend.wins.Value : 0;
        var losses = friend.losses != null ? friend.losses.Value : 0;

        recordLabel.text = vsAll.text = string.Format("{0}-{1}", wins, losses);
    }

    private void SetScoreSection(FriendResult friend) {
        var showSection = friend.friendlyGame != null;
        scoreSection.SetActive(showSection);
        if (!showSection) { return; }

        // The away score comes first; for example, away 3 and home 5 give "3-5".
        scoreLabel.text = string.Format("{0}-{1}", friend.friendlyGame.awayTeamInfo.score, friend.friendlyGame.homeTeamInfo.score);
        gameDetails.Init(friend);
    }

    private void SetSorting(FriendResult friend)
    {
        sortData.sortName = friend.name;
        sortData.sortLevel = friend.level;
        // A missing league sorts as None, the score key is 1 when a friendly game exists, and the
        // record key uses wins only.
        sortData.sortLeague = friend.leagueDivision.GetValueOrDefault(LeagueDivision.None);
        sortData.sortScore = friend.friendlyGame != null ? 1 : 0;
        sortData.sortRecord = friend.wins.GetValueOrDefault(0);
        sortData.sortActions = CompareByActions(friend);
    }

    /// <summary>
    /// Ranks rows as 1 for a pending action or unread messages, 0 for a friendly game only, and -1
    /// otherwise.
    /// </summary>
    private int CompareByActions(FriendResult friend)
    {
        if (FriendLogic.HasPendingGameActionForFriend(friend) || friend.hasUnreadMessages) { return 1; }
        return friend.friendlyGame != null ? 0 : -1;
    }

    private void ShowDetails()
    {
        gameDetailsSection.SetActive(true);
        entryDetailsSection.SetActive(false);
    }

    private void HideDetails()
    {
        entryDetailsSection.SetActive(true);
        gameDetailsSection.SetActive(false);
    }

    /// <summary>
    /// Waits for a click on either button, pops the clicked object and shows or hides the details.
    /// It loops for as long as Unity keeps the coroutine running.
    /// </summary>
    private IEnumerator GameDetails()
    {
        var click = new ClickListener();
        click.Attach(gameDetailsButton);
        click.Attach(closeDetailsButton);

        while (true)
        {
            yield return StartCoroutine(click);

            GameObject clickTarget = click.Pop();
            if (clickTarget == gameDetailsButton.gameObject)
            {
                ShowDetails();
            }

            if (clickTarget == closeDetailsButton.gameObject)
            {
                HideDetails();
            }
        }
    }
}
