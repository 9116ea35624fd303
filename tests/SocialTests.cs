/*
 * Tests friends, leagues, leaderboards, achievements, the weekly goal and clubhouses in two ways.
 * The first tests drive seeded devices through the host program via Menu; the sessions in one test
 * share a TestGame, so a later session sees the server changes an earlier one made, and game.Call
 * checks the server's replies directly. The remaining tests call the static logic classes, which
 * read ApplicationSession.Instance. Session must run before those calls, because it fills that
 * instance with a small set of settings and a user whose team id is 100.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Baseball.DAO.League;
using Baseball.DAO.Results;
using Xunit;

/// <summary>
/// Friends, leagues, leaderboards, achievements, the weekly goal and the clubhouse through the host program,
/// with the seeded devices (device-0001 Harbor Hawks, device-0002 Lakeside Loons, device-0003 Mill Creek Miners).
/// </summary>
public class SocialTests
{
    /// <summary>The seeded device's menu (a data folder of its own), its store hint closed the first time.</summary>
    internal static HostSession Menu(TestGame game, string device, bool first = true)
    {
        // Each device gets its own data folder under game.root, so devices keep their local saves
        // apart. The caller owns the returned session and must dispose it.
        var player = new HostSession(device, Path.Combine(game.root, device), game.Resources);
        if (first) player.ToMenu();
        else
        {
            player.PassTitle();
            player.Until("button settingsButton\n");
        }
        return player;
    }

    [Fact]
    public void AnAchievementIsCollectedOnce()
    {
        using (var game = new TestGame())
        {
            using (var player = Menu(game, "device-0001"))
            {
                player.Until("button grid/AchievementEntry(Clone)/collectButton", "click achievementsButton");
                // Progress of 12 out of 10 makes the first level collectable.
                Assert.Contains("label description: Win 10 games for 500 coins", player.Until("label progress: 12/10"));
                player.Until("label currentStage: 2", "click collectButton");
                // Collecting 500 coins brings the balance label to 25,500, so it stood at 25,000
                // before.
                player.Until("label label: 25,500");
                player.Until("label title: Hit Parade", "click gameToggle");
                Assert.DoesNotContain("Exception", player.Output);
            }
            // The server refuses a second collect of the same achievement with error code 1234.
            var again = game.Call("device-0001", "collectAchievementReward", ",\"achievementId\":\"ach.wins\"");
            Assert.Equal(1234, (int)again["error"]["code"]);
        }
    }

    [Fact]
    public void TheWeeklyGoalShowsItsTiers()
    {
        using (var game = new TestGame())
        using (var player = Menu(game, "device-0001"))
        {
            // The goal panel shows 5 wins and lists its tier rewards.
            var goal = player.Until("label progressValue: 5", "click goalsButton");
            Assert.Contains("label progressStat: WINS", goal);
            Assert.Contains("label nameLabel: 250 Coins", goal);
            Assert.Contains("label nameLabel: 2 Gold", goal);
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void LastWeeksLeaderboardRewardIsCollectedThenTheBoardsShow()
    {
        using (var game = new TestGame())
        {
            using (var player = Menu(game, "device-0001"))
            {
                // The last week's winners show first; ClickUntil keeps clicking next until the
                // collect button appears.
                var winners = player.Until("button nextButton", "click leaderboardsButton");
                Assert.Contains("label localTeamName: Harbor Hawks", winners);
                player.ClickUntil("nextButton", "button collectButton");
                player.Until("label valueColumnHeader: Earnings", "click collectButton");
                // After the reward is collected, the balance label reads 26,000.
                player.Until("label label: 26,000");
                var hits = player.Until("label valueColumnHeader: Hits", "click rightBoard/toggle");
                player.Until("label otherValue: 400");
                Assert.DoesNotContain("Exception", player.Output);
            }
            // A second collect for the same participant is refused with code 1092.
            Assert.Equal(1092, (int)game.Call("device-0001", "collectLeaderboardRewards", ",\"participantId\":501")["error"]["code"]);
        }
    }

    [Fact]
    public void FriendsAreMadeByRequestAndByCodeAndChatOnTwoDevices()
    {
        using (var game = new TestGame())
        {
            using (var loons = Menu(game, "device-0002"))
            {
                // A request from the team's info, opened from the leaderboard.
                loons.Until("area leaderboardGrid/6/TeamInfo", "click leaderboardsButton");
                // The request is sent from the team info opened from the leaderboard entry at
                // position 6.
                loons.Until("label teamName: HARBOR HAWKS", "click leaderboardGrid/6/TeamInfo");
                loons.Until("Your friend request to BAYPORT HARBOR HAWKS has been sent.", "click ButtonFriend");
                Assert.DoesNotContain("Exception", loons.Output);
            }
            using (var miners = Menu(game, "device-0003"))
            {
                miners.Until("input codeInput", "click friendsButton");
                miners.Send("type codeInput NOSUCHCODE");
                // An unknown code is echoed back split into groups of four, which is how
                // NOSUCHCODE becomes NOSU-CHCO-DE in the message.
                miners.Until("There is no team with the code NOSU-CHCO-DE.", "click enterButton");
                miners.Send("click ButtonRight");
                // The code is typed in lower case and is still accepted.
                miners.Send("type codeInput hawksbayport");
                miners.Until("HARBOR HAWKS is now your friend!", "click enterButton");
                Assert.DoesNotContain("Exception", miners.Output);
            }
            using (var hawks = Menu(game, "device-0001"))
            {
                // The referral is collected first (500 coins, and 5 gold at the first milestone), then the friend made
                // by the code is announced and the Loons' request accepted.
                hawks.Until("panel FriendReferBonusPanel", "click friendsButton");
                // ClickUntil keeps collecting the referral until the new friend's update label
                // shows.
                hawks.ClickUntil("collectButton", "label updateLabel: IS NOW YOUR FRIEND");
                hawks.Until("label label: 155");
                hawks.Until("button inPendingFriendListEntryGrid/friend1/incomingButtons/acceptButton");
                hawks.Until("LAKESIDE LOONS is now your friend.", "click inPendingFriendListEntryGrid/friend1/incomingButtons/acceptButton");
                hawks.Until("label teamNamePlayer: Lakeside Loons", "click ButtonOK");
                hawks.Until("label headerFriendName: Lakeside Loons", "click friend2/actionsSection/actionsButton");
                hawks.Send("click ButtonChat");
                hawks.Send("type chatInput Good luck this week");
                hawks.Until("label messageText: Good luck this week", "submit chatInput");
                Assert.DoesNotContain("Exception", hawks.Output);
            }
            // false is passed because this device's folder already closed the store hint in the
            // first session.
            using (var loons = Menu(game, "device-0002", false))
            {
                loons.Until("label teamNamePlayer: Harbor Hawks", "click friendsButton");
                // The Loons see the chat message that the Hawks sent from their own device.
                loons.Until("label messageText: Good luck this week", "click friend2/actionsSection/actionsButton");
                Assert.DoesNotContain("Exception", loons.Output);
            }
            var friends = game.Call("device-0001", "getFriendsData")["result"]["friends"];
            // friendshipState of each friend the server returns for the Hawks, in the order it
            // returns them.
            Assert.Equal(new[] { 1, 1, 2, 1, 1 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(friends, f => (int)f["friendshipState"])));
        }
    }

    [Fact]
    public void LastWeeksLeaguePlaceIsRewardedAndTheStandingsShow()
    {
        using (var game = new TestGame())
        using (var player = Menu(game, "device-0002"))
        {
            var winners = player.Until("button nextButton", "click leaguesButton");
            Assert.Contains("label localTeamName: Lakeside Loons", winners);
            player.ClickUntil("nextButton", "label itemDescriptionLabel: 1500 Coins");
            // Collecting the reward leads to the promotion screen for Division II.
            player.ClickUntil("collectButton", "label newDivisionLabel: DIVISION II");
            // Promoted last week: all the leagues show first, then the group's standings.
            player.ClickUntil("nextButton", "panel LeaguesProgressPanel");
            var standings = player.Until("label currentNameLabel: Lakeside Loons", "click back/button");
            // The balance label reads 26,500 once the 1500-coin reward is collected.
            Assert.Contains("label label: 26,500", standings);
            Assert.Contains("label promotionNameLabel: Granite Goats", standings);
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void AClubhouseIsCreatedFoundAndJoinedAndItsChatSeenByBoth()
    {
        using (var game = new TestGame())
        {
            using (var loons = Menu(game, "device-0002"))
            {
                // The Loons create a clubhouse and post the first chat message that the Miners
                // later see.
                loons.Until("button createButton", "click clubhouseButton");
                loons.Until("input nameInput", "click createButton");
                loons.Send("type nameInput Lakeside Lodge");
                loons.Until("label clubhouseName: Lakeside Lodge", "click createButton");
                loons.Send("click chatButton");
                loons.Send("type chatInput Welcome aboard");
                loons.Until("label messageText: Welcome aboard", "submit chatInput");
                Assert.DoesNotContain("Exception", loons.Output);
            }
            using (var miners = Menu(game, "device-0003"))
            {
                // The owner of the Sandlot collects the team goal once, buys a perk, takes in an applicant, then leaves
                // for the new clubhouse.
                miners.Until("label clubhouseName: Sandlot Society", "click clubhouseButton");
                // Collecting the team goal shows a bank balance of 1300.
                miners.Until("label clubhouseBankBalance: 1300", "click collectSection/collectButton");
                miners.Until("label clubhouseBalance: 1300", "click operationsToggle");
                // Buying the batting power perk takes 100 from the balance, which goes from 1300
                // to 1200.
                miners.Until("label clubhouseBalance: 1200", "click battingPower/perksButton");
                miners.Until("button pendingGrid/11Pending/acceptButton", "click membersToggle");
                // Accepting the applicant brings the member count to 4 out of 25.
                miners.Until("label memberCount: 4/25", "click acceptButton");
                miners.Until("button leaveButton", "click settingsToggle");
                miners.Until("button Choice/ButtonYes", "click leaveButton");
                miners.Until("button clubhouseButton\n", "click ButtonYes");
                miners.Until("button searchButton", "click clubhouseButton");
                miners.Until("input nameInput", "click searchButton");
                miners.Send("type nameInput lakeside");
                // This waits for the search click to register, then pauses three seconds before
                // Join.
                miners.Until("clicked searchButton", "click searchButton");
                Thread.Sleep(3000);
                miners.Until("You joined the clubhouse.", "click ButtonJoin");
                // Joining shows the chat message the Loons posted earlier.
                miners.Until("label messageText: Welcome aboard", "click ButtonOK");
                miners.Send("click chatButton");
                miners.Send("type chatInput Glad to be here");
                miners.Until("label messageText: Glad to be here", "submit chatInput");
                Assert.DoesNotContain("Exception", miners.Output);
            }
            using (var loons = Menu(game, "device-0002", false))
                loons.Until("label messageText: Glad to be here", "click clubhouseButton");
            // The server's data for clubhouse 1 is read after the Miners left it.
            var sandlot = game.Call("device-0001", "getClubhouseData", ",\"id\":1")["result"];
            // The first member listed is team 1213, with role 1.
            Assert.Equal(1213, (long)sandlot["members"][0]["teamId"]);
            Assert.Equal(1, (int)sandlot["members"][0]["role"]);
            Assert.Equal(1, (int)sandlot["members"][2]["state"]);
        }
    }

    // ---- the rules the jobs rest on ----

    static ApplicationSession Session(int level = 5)
    {
        // Every call re-runs Init and then sets settings and the active user, so each test starts
        // from these values. The friend cap is 3, the invite cap 5, the referral cap 4 with
        // milestones at 1 and 3, league checkpoints are 4, 10 and 16, achievement a has two
        // levels, perks top out at level 2 in steps of 5, and the price lists hold three entries
        // each.
        ApplicationSession.Init();
        var s = ApplicationSession.Instance;
        s.settings = new SystemSettingsResult
        {
            friendSettings = new FriendSettings
            {
                friendCap = 3, inviteRewardCap = 5, referralRewardCap = 4,
                referralRewardMilestones = new Dictionary<string, ItemResult> { { "1", new ItemResult() }, { "3", new ItemResult() } }
            },
            leagueCheckpoints = new List<int> { 4, 10, 16 },
            achievements = new List<AchievementResult>
            {
                new AchievementResult { id = "a", levels = new List<AchievementLevelResult> { new AchievementLevelResult(), new AchievementLevelResult() } }
            },
            clubhousePerksMaxLevels = 2, clubhousePerksLevelIncrement = 5,
            clubhousePerksBattingPrices = new List<int> { 100, 200, 400 }, clubhousePerksPitchingPrices = new List<int> { 150, 300, 600 }
        };
        s.activeUser = new User { team = new TeamResult { teamId = 100, level = level }, userResult = new UserResult() };
        return s;
    }

    [Fact]
    public void FriendInvitesRewardsSlotsAndIncomingRequests()
    {
        var s = Session();
        // Seven invites sent against a cap of 5 leaves none, not a negative count; two sent leaves
        // 5 − 2 = 3.
        s.activeUser.userResult.invitesSent = 7;
        Assert.Equal(0, FriendLogic.InvitesLeft);
        s.activeUser.userResult.invitesSent = 2;
        Assert.Equal(3, FriendLogic.InvitesLeft);

        // With one referral collected, the next milestone key is the following one, "3".
        s.activeUser.userResult.referralsCollected = 1;
        Assert.Equal("3", FriendLogic.NextFriendReward);
        // Four referrals reach the cap of 4, so there is no reward left and no next milestone.
        s.activeUser.userResult.referralsCollected = 4;
        Assert.False(FriendLogic.HasRewardsLeft);
        Assert.Null(FriendLogic.NextFriendReward);

        // A pending request is incoming only when its sender is not the user's own team (100).
        var pendingToMe = new FriendResult { teamId = 7, friendshipState = FriendshipState.Pending, senderTeamId = 7 };
        var pendingFromMe = new FriendResult { teamId = 8, friendshipState = FriendshipState.Pending, senderTeamId = 100 };
        s.friends = new List<FriendResult> { new FriendResult { teamId = 100, friendshipState = FriendshipState.Accepted }, pendingToMe, pendingFromMe };
        Assert.True(FriendLogic.IsIncomingPending(pendingToMe));
        Assert.False(FriendLogic.IsIncomingPending(pendingFromMe));
        // The user's own entry takes no slot.
        Assert.Equal(1, FriendLogic.NumberOfOpenFriendsSlots);
        // Only the incoming pending request counts as newly added.
        Assert.Equal(new[] { pendingToMe }, FriendLogic.GetNewlyAddedFriends.ToArray());
    }

    [Fact]
    public void LeagueDivisionsAndCheckpoints()
    {
        var s = Session();
        // AAII maps to league AA and division II, and AmateurIII maps to the Amateur league.
        Assert.Equal(League.AA, LeagueLogic.LeagueDivisionToLeague(LeagueDivision.AAII));
        Assert.Equal(Division.DivII, LeagueLogic.LeagueDivisionToDivision(LeagueDivision.AAII));
        Assert.Equal(League.Amateur, LeagueLogic.LeagueDivisionToLeague(LeagueDivision.AmateurIII));
        Assert.True(LeagueLogic.IsCheckpoint(LeagueDivision.MinorsIII));
        Assert.False(LeagueLogic.IsCheckpoint(LeagueDivision.MinorsII));
        s.leagueMember = new LeagueGroupMember { division = LeagueDivision.AAII };
        Assert.Equal(1, LeagueLogic.AchievedCheckpointIndex);
        Assert.True(LeagueLogic.IsTooLowOfACheckpoint(LeagueDivision.MinorsI));
        Assert.False(LeagueLogic.IsTooLowOfACheckpoint(LeagueDivision.AAAI));
    }

    [Fact]
    public void AchievementsAreReadyUntilEveryLevelIsClaimed()
    {
        var s = Session();
        // Achieved level 1 with nothing claimed is ready to collect.
        var progress = new AchievementProgressResult { achievementId = "a", levelAchieved = 1, levelClaimed = 0 };
        s.achievementsProgress = new List<AchievementProgressResult> { progress };
        Assert.True(AchievementLogic.IsAchievementReadyToCollect(progress));
        Assert.True(AchievementLogic.HasUncollectedAchievements);
        // The server's reply for a collect is passed in; the progress object still counts as ready
        // and not yet completed afterwards.
        AchievementLogic.HandleCollectedAchievement(new CollectAchievementRewardResult { achievementId = "a", levelAchieved = 2, levelClaimed = 1, progress = 9 });
        Assert.True(AchievementLogic.IsAchievementReadyToCollect(progress));
        Assert.False(AchievementLogic.IsAchievementCompleted(progress));
        // Once claims reach the achievement's two levels, it is complete and nothing is left to
        // collect.
        progress.levelClaimed = 2;
        Assert.False(AchievementLogic.IsAchievementReadyToCollect(progress));
        Assert.True(AchievementLogic.IsAchievementCompleted(progress));
    }

    [Fact]
    public void GoalTiersArePassedOnReachingTheirValue()
    {
        var s = Session();
        // A tier is passed when the goal value reaches its value; at 3 the low tier is passed and
        // the high tier of 5 is current, 2 away.
        var low = new ProgressRewardDefResult { value = 3 };
        var high = new ProgressRewardDefResult { value = 5 };
        s.progressGoal = new ProgressGoalResult { value = 3, rewards = new List<ProgressRewardDefResult> { low, high } };
        Assert.True(ProgressLogic.HasPassedTier(low));
        Assert.Same(high, ProgressLogic.CurrentTier);
        Assert.Same(low, ProgressLogic.PreviousTier);
        Assert.Equal(2, ProgressLogic.RemainingToNextTier);
        Assert.Equal("3 / 5", ProgressLogic.ProgressString);
        // At 5 every tier is passed, so there is no current tier and the goals are complete.
        s.progressGoal.value = 5;
        Assert.Null(ProgressLogic.CurrentTier);
        Assert.True(ProgressLogic.HasCompletedGoals);
    }

    [Fact]
    public void ClubhouseRolesAndPerkPrices()
    {
        var s = Session();
        // Without a clubhouse membership there is no admin privilege.
        Assert.False(ClubhousePermissionsLogic.HasAdminPriviledge);
        s.clubhouseMember = new ClubhouseMemberResult { role = ClubhouseMemberRole.Member };
        Assert.False(ClubhousePermissionsLogic.CanAcceptOrDenyMember);
        s.clubhouseMember.role = ClubhouseMemberRole.Officer;
        // An officer may remove members but not promote them; only the owner may promote.
        Assert.True(ClubhousePermissionsLogic.CanRemoveMember);
        Assert.False(ClubhousePermissionsLogic.CanPromoteMember);
        s.clubhouseMember.role = ClubhouseMemberRole.Owner;
        Assert.True(ClubhousePermissionsLogic.CanPromoteMember);

        // Prices are looked up by the current level: batting at level 1 costs entry 1 of 100, 200,
        // 400 (200), and pitching at level 2 costs 600. A bank of 250 covers only the first.
        var club = new ClubhouseResult { battingPowerPerkLevel = 1, pitchingMojoPerkLevel = 2, bankBalance = 250 };
        Assert.Equal(200, ClubhousePerksLogic.Price(PlayerAbilityId.BattingPower, club));
        Assert.Equal(600, ClubhousePerksLogic.Price(PlayerAbilityId.PitchingMojo, club));
        Assert.True(ClubhousePerksLogic.CanAffordPerk(PlayerAbilityId.BattingPower, club));
        Assert.False(ClubhousePerksLogic.CanAffordPerk(PlayerAbilityId.PitchingMojo, club));
        // Pitching at level 2 has reached the maximum of 2.
        Assert.True(ClubhousePerksLogic.HasReachedMaxLevelForAbility(PlayerAbilityId.PitchingMojo, club));
        // Batting at level 1 gives (1 + 1) × 5 = 10; pitching, already at the maximum of 2, also
        // gives 2 × 5 = 10.
        Assert.Equal(10, ClubhousePerksLogic.NextValue(PlayerAbilityId.BattingPower, club));
        Assert.Equal(10, ClubhousePerksLogic.NextValue(PlayerAbilityId.PitchingMojo, club));
    }
}
