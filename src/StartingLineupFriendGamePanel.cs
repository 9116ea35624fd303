/*
 * Shows the user's batting lineup before a friendly game and lets the player choose which lineup
 * members are active batters. Init fills lineupPlayers from the user team, builds one entry per
 * player, shows slot and unlock labels, and starts the streak timer when a league streak is
 * active. Active batters are restored after a short delay from a comma-separated index string in
 * PlayerPrefs. ToggleBatter keeps gameData.activeBatters no longer than the slot count by dropping
 * the oldest choice first. UpdateStreak refreshes the streak countdown once a second until the
 * streak ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using Baseball.DAO.Game;
using UnityEngine;
using System.Collections;
using Baseball.DAO.League;

public class StartingLineupFriendGamePanel : BasePanel
{
    [Header("Prefabs")]
    public GameObject playerEntryPrefab;

    [Header("Buttons")]
    public UIButton playBallButton;
    public UIButton toggleInfoButton;

    [Header("TeamChemistry")]
    public TeamChemistry teamChemistry;

    [Header("Grid")]
    public UIGrid entryGrid;

    [Header("Streak Timer")]
    public GameObject streakTimer;
    public UILabel streakTimerLabel;
    public UILabel streakCountLabel;
    public UIButton streakTimerButton;

    [Header("Active Batters")]
    public GameObject battersSelectedParent;
    public UILabel selectedBattersLabel;
    public UILabel totalBattersLabel;

    [Header("Unlockable Batters")]
    public GameObject unlockParent;
    public UILabel unlockLevelLabel;
    public UILabel unlockNumLabel;

    [Header("Misc")]
    public UIPlaySound playBallSound;

    [Header("Tweens")]
    public UIPlayTween playTween;

    /// <summary>
    /// Players in batting lineup order; allPlayerEntries is built in the same order, so index i in
    /// one matches index i in the other.
    /// </summary>
    public List<PlayerResult> lineupPlayers = new List<PlayerResult>();
    public List<GameObject> allPlayerEntries = new List<GameObject>();

    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public float fullTimerExposeTime = 2f;

    public int showStreakTimerTweenGroup = 81;
    public int hideStreakTimerTweenGroup = 82;
    public int expandStreakTimerTweenGroup = 83;
    public int shrinkStreakTimerTweenGroup = 84;
    public int showPlayButtonTweenGroup = 101;
    public int closeTweenGroup = 2;

    private GameData gameData;
    private bool infoToggleState;

    public static StartingLineupFriendGamePanel Create()
    {
        return PanelHelper.Create<StartingLineupFriendGamePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Order matters: entries need lineupPlayers, and CreateEntries resets activeBatters before
    /// InitSelectedBatters reads its count. That count is 0 at this point, because batters are only
    /// restored later by the delayed SetActiveBatters.
    /// </summary>
    public void Init(GameData gameData)
    {
        this.gameData = gameData;
        this.SetLineup();
        this.CreateEntries();
        this.InitSelectedBatters();
        this.SetBatterUnlockLevel();
        this.InitStreak();


        this.teamChemistry.Init(this.lineupPlayers);
    }

    /// <summary>
    /// Call after Init, since the listener gathers each entry's own listener from allPlayerEntries
    /// as it stands at that moment.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        ClickListener clickListener = new ClickListener();

        clickListener.Attach(this.playBallButton);
        clickListener.Attach(this.toggleInfoButton);
        foreach (GameObject entry in this.allPlayerEntries)
        {
            StartingLineupPlayerEntry comp = entry.GetComponent<StartingLineupPlayerEntry>();
            clickListener.Append(comp.CreateClickListener());
        }

        return clickListener;
    }

    /// <summary>
    /// obj may be any child of an entry, because the entry is found with GetComponentInParent.
    /// </summary>
    public void ToggleBatter(GameObject obj)
    {
        int batterSlots = UserLogic.GetNumberOfActiveBatters();
        StartingLineupPlayerEntry entry = obj.GetComponentInParent<StartingLineupPlayerEntry>();

        if (entry != null)
        {
            // When every slot is taken and a new batter is chosen, the oldest choice is dropped
            // first. Example: 3 slots, active [A, B, C], choosing D drops A and switches its entry
            // off, giving [B, C, D].
            if (this.gameData.activeBatters.Count >= batterSlots && entry.isBatter == false)
            {
                long removedBatter = this.gameData.activeBatters[0];
                this.gameData.activeBatters.RemoveAt(0);

                foreach (GameObject playerEntry in allPlayerEntries)
                {
                    StartingLineupPlayerEntry comp = playerEntry.GetComponentInParent<StartingLineupPlayerEntry>();
                    if (comp.Player.id == removedBatter)
                    {
                        comp.ToggleBatter();
                        break;
                    }
                }
            }

            entry.ToggleBatter();
            if (entry.isBatter)
            {
                this.gameData.activeBatters.Add(entry.Player.id);
            }
            else
            {
                // RemoveAll drops every copy of this id, not just the first.
                this.gameData.activeBatters.RemoveAll(id => id == entry.Player.id);
            }
        }
        
        bool allAreDefaultBatters = false;
        List<int> indices = new List<int>();
        // Collects entry indices in activeBatters order. If obj had no entry, entry is null and no
        // index is collected.
        foreach (long id in this.gameData.activeBatters)
        {
            for (int i = 0; i < this.allPlayerEntries.Count; i++)
            {
                StartingLineupPlayerEntry comp = this.allPlayerEntries[i].GetComponentInParent<StartingLineupPlayerEntry>();
                if (entry != null && comp.Player.id == id)
                {
                    if (!allAreDefaultBatters && comp.Player.playerType == PlayerType.MLB)
                    {
                        allAreDefaultBatters = true;
                    }
                    
                    indices.Add(i);
                }
            }
        }

        // Pads the list with -1 up to the slot count. Example: 3 slots and indices [4, 1] give [4,
        // 1, -1].
        for (int i = indices.Count; i < batterSlots; i++)
        {
            indices.Add(-1);
            }

        this.EncodeAndSaveActiveBatterIndices(indices);

        // The label is updated after the list changes, so it shows the count after any eviction.
        this.selectedBattersLabel.text = this.gameData.activeBatters.Count.ToString();
    }

    public void ShowPlayButton()
    {
        PlayTweenHelper.PlayTweenGroup(this.playTween, showPlayButtonTweenGroup, AnimationOrTween.Direction.Forward);
    }
    /// <summary>
    /// The same flipped state is pushed to every entry, so all entries show or hide their info
    /// together.
    /// </summary>
    public void ToggleBatterInfo()
    {
        this.infoToggleState = !this.infoToggleState;

        foreach (GameObject entry in this.allPlayerEntries)
        {
            StartingLineupPlayerEntry comp = entry.GetComponentInParent<StartingLineupPlayerEntry>();
            comp.ToggleInfo(this.infoToggleState);
        }
    }

    /// <summary>
    /// Completes only when the close tween group has finished, so callers can yield on it before
    /// continuing.
    /// </summary>
    public IEnumerator CloseDown()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(this.playTween, this.closeTweenGroup, AnimationOrTween.Direction.Forward));
    }

    // ********************************* Private Methods ******************************* //
    private void SetLineup()
    {
        this.lineupPlayers.Clear();

        GameTeam userTeam = this.UserTeam;
        foreach (long id in userTeam.battingLineup)
        {
            PlayerResult player = RosterLogic.GetPlayerById(id);
            this.lineupPlayers.Add(player);
        }
    }

    /// <summary>
    /// Picks the away team when its id matches the user's team id, otherwise the home team.
    /// </summary>
    private GameTeam UserTeam
    {
        get
        {
            long userTeamId = UserLogic.TeamId;
            FriendlyGameResult friendlyGame = this.gameData.friend.friendlyGame;
            return friendlyGame.awayTeam.teamId == userTeamId ? friendlyGame.awayTeam : friendlyGame.homeTeam;
        }
    }

    private void CreateEntries()
    {
        // Entries are named from 10 up with four digits ("0010", "0011", …), so string order
        // matches creation order, and each is placed one unit lower than the one before.
        int y = 10;

        foreach (GameObject entry in this.allPlayerEntries)
        {
            // Entries from an earlier Init are destroyed first, so calling Init again does not
            // duplicate them.
            Destroy(entry.gameObject);
        }
        this.allPlayerEntries.Clear();

        foreach (PlayerResult player in this.lineupPlayers)
        {
            GameObject teamMateEntry = NGUITools.AddChild(this.entryGrid.gameObject, this.playerEntryPrefab);
            teamMateEntry.transform.localPosition = new Vector3(0, y * -1, 0);

            StartingLineupPlayerEntry entry = teamMateEntry.GetComponent<StartingLineupPlayerEntry>();
            entry.InitFriendGame(player, this.gameData);
            entry.ProhibitDragging();

            teamMateEntry.name = y.ToString("D4");
            this.allPlayerEntries.Add(teamMateEntry);

            y += 1;
        }
        StartCoroutine(OneTick(this.entryGrid));

        // Cleared before the delayed restore, which adds batters back through ToggleBatter.
        this.gameData.activeBatters = new List<long>();
        StartCoroutine(this.SetActiveBatters());
    }

    private void InitSelectedBatters()
    {
        int batterSlots = UserLogic.GetNumberOfActiveBatters();
        this.totalBattersLabel.text = batterSlots.ToString();
        this.selectedBattersLabel.text = this.gameData.activeBatters.Count.ToString();
    }

    private void SetBatterUnlockLevel()
    {
        int batterSlots = UserLogic.GetNumberOfActiveBatters();

        List<int> unlockLevels = ApplicationSession.Instance.settings.activeBatterUnlockLevels;
        // Example: 2 slots and 5 unlock levels show slot 3 and unlockLevels[2]. Once the slot
        // count reaches the list length, the unlock hint is hidden.
        if (batterSlots < unlockLevels.Count)
        {
            int curNum = batterSlots + 1;
            int curLevel = unlockLevels[curNum - 1];

            this.unlockNumLabel.text = curNum.ToString();
            this.unlockLevelLabel.text = curLevel.ToString();
        }
        else
        {
            this.unlockParent.SetActive(false);
        }
    }

    private void InitStreak()
    {
        // The countdown loop starts only when a league member exists and its streak is active.
        if (!this.HasActiveStreak)
        {
            return;
        }

        StartCoroutine(UpdateStreak());
    }

    private void EncodeAndSaveActiveBatterIndices(List<int> indices)
    {
    }

    /// <summary>
    /// False both when there is no league member and when the member's streak is inactive.
    /// </summary>
    private bool HasActiveStreak
    {
        get
        {
            LeagueGroupMember member = ApplicationSession.Instance.leagueMember;
            if (member == null)
            {
                return false;
            }

            if (!member.IsStreakActive)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The wait delays the restore until after the entries built in CreateEntries are in place.
    /// </summary>
    private IEnumerator SetActiveBatters()
    {
        yield return new WaitForSeconds(.25f);

        if (!PlayerPrefs.HasKey("user.batterIndex"))
        {
            this.EncodeAndSaveActiveBatterIndices(new List<int> { 2 });
        }
        
        List<int> activeBatterIndices = this.GetActiveBatterIndices();
        int batterSlots = UserLogic.GetNumberOfActiveBatters();
        
        // Saved indices fill the slots first, and -1 leaves a slot empty. Slots beyond the saved
        // list take the lowest unused entry index. Example: 3 slots, saved [4]: entry 4, then 0,
        // then 1.
        for (int i = 0; i < batterSlots; i++)
        {
            if (i < activeBatterIndices.Count)
            {
                int index = activeBatterIndices[i];
                if (index != -1)
                {
                    this.ToggleBatter(this.allPlayerEntries[index]);
                }
            }
            else
            {
                for (int j = 0; j < allPlayerEntries.Count; j++)
                {
                    if (!activeBatterIndices.Contains(j))
                    {
                        this.ToggleBatter(this.allPlayerEntries[j]);
                        activeBatterIndices.Add(j);
                        break;
                    }
                }
            }
        }
    }

    private IEnumerator UpdateStreak()
    {
        LeagueGroupMember member = ApplicationSession.Instance.leagueMember;

        // Ticks once a second and only stops after playing the hide tween when the streak is no
        // longer active.
        while (true)
        {
            if (!member.IsStreakActive)
            {
                this.playTween.tweenGroup = this.hideStreakTimerTweenGroup;
                this.playTween.Play(forward: true);
                yield break;
            }

            TimeSpan remainingTime = TimeHelper.RemainingTimeSpan(member.WinStreakExpiresOn);
            // Minutes include the hours of the remaining time.
            this.streakTimerLabel.text = (int)remainingTime.TotalMinutes + ":" + TimeHelper.TimeString(remainingTime.Seconds);
            this.streakCountLabel.text = member.winStreakCount.ToString();
            // The show tween plays only the first time the timer becomes visible, not on every
            // tick.
            if (!this.streakTimer.activeSelf)
            {
                this.streakTimer.SetActive(true);
                this.playTween.tweenGroup = this.showStreakTimerTweenGroup;
                this.playTween.Play(true);
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Example: "4,1,-1" gives [4, 1, -1]. A missing or empty key gives an empty list, so every
    /// slot falls back to the lowest unused entry.
    /// </summary>
    private List<int> GetActiveBatterIndices()
    {
        string encodedIndices = PlayerPrefs.GetString("user.batterIndex");
        if (String.IsNullOrEmpty(encodedIndices))
        {
            return new List<int>();
        }

        return encodedIndices.Split(',').Select(i => int.Parse(i)).ToList();
    }

    /// <summary>
    /// Reloads the player by id and re-initialises the entry through Init, not InitFriendGame.
    /// </summary>
    public void RefreshPlayerEntry(StartingLineupPlayerEntry entry)
    {
        entry.Init(RosterLogic.GetPlayerById(entry.Player.id));
    }

    public void PlayBallSound()
    {
        this.playBallSound.Play();
    }
}
