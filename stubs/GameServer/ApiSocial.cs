// Stand-in for the game server's social methods: friends and their feeds, leagues, leaderboards, achievements and
// clubhouses, kept across users in the seed's "social" state and the users' own records.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Api
    {
        JObject social;

        partial void SocialMethods()
        {
            Method initialData = withSession["getInitialData"];
            withSession["getInitialData"] = (u, a) => SocialInitialData(u, (JObject)initialData(u, a));
            withSession["getFriendsData"] = (u, a) => FriendsData(u);
            withSession["acknowledgeAcceptedFriendships"] = AcknowledgeAcceptedFriendships;
            withSession["acceptFriendship"] = AcceptFriendship;
            withSession["blockFriend"] = BlockFriend;
            withSession["removeFriend"] = RemoveFriend;
            withSession["sendFriendship"] = SendFriendship;
            withSession["acceptFriendReferral"] = AcceptFriendReferral;
            withSession["registerInviteSent"] = RegisterInviteSent;
            withSession["collectReferralRewards"] = CollectReferralRewards;
            withSession["getFriendFeed"] = GetFriendFeed;
            withSession["sendFriendFeedMessage"] = SendFriendFeedMessage;
            withSession["checkHasUnreadFriendFeeds"] = (u, a) => new JObject { { "hasUnreadFriendFeeds", Feeds.Any(m => Unread(m, TeamId(u))) } };
            withSession["getLeagueData"] = GetLeagueData;
            withSession["collectLeaguePositionRewards"] = CollectLeaguePositionRewards;
            withSession["getLeaderboardData"] = GetLeaderboardData;
            withSession["getLeaderboardEntries"] = GetLeaderboardEntries;
            withSession["collectLeaderboardRewards"] = CollectLeaderboardRewards;
            withSession["getAchievementsProgress"] = (u, a) => new JObject { { "achievements", u["achievementsProgress"].DeepClone() } };
            withSession["collectAchievementReward"] = CollectAchievementReward;
            withSession["getClubhouseData"] = GetClubhouseData;
            withSession["createClubhouse"] = CreateClubhouse;
            withSession["findClubhouse"] = FindClubhouse;
            withSession["joinClubhouse"] = JoinClubhouse;
            withSession["leaveClubhouse"] = LeaveClubhouse;
            withSession["sendClubhouseChatMessage"] = SendClubhouseChatMessage;
            withSession["updateClubhouseMessage"] = (u, a) => { OwnClubhouse(u, true)["message"] = Text(a, "message"); return new JObject(); };
            withSession["updateClubhouseDescription"] = (u, a) => { OwnClubhouse(u, true)["description"] = Text(a, "description"); return new JObject(); };
            withSession["updateClubhouseAccessType"] = UpdateClubhouseAccessType;
            withSession["acceptClubhouseMember"] = AcceptClubhouseMember;
            withSession["removeClubhouseMember"] = RemoveClubhouseMember;
            withSession["updateClubhouseMemberRole"] = UpdateClubhouseMemberRole;
            withSession["purchaseClubhousePerk"] = PurchaseClubhousePerk;
            withSession["collectTeamGoalRewards"] = CollectTeamGoalRewards;
            // A team's info: the seed's other teams from the social state; a user's team with its league and clubhouse
            // places, over the lineup the game methods give (as a computer team's).
            Method gameTeamInfo = withSession["getTeamInfo"];
            withSession["getTeamInfo"] = (u, a) =>
            {
                long teamId = (long?)a["teamId"] ?? 0;
                if (UserOfTeam(teamId) == null) return Social["teams"].Any(t => (long)t["teamId"] == teamId) ? SocialTeamInfo(u, a) : gameTeamInfo(u, a);
                JObject r = (JObject)gameTeamInfo(u, a), placed = (JObject)SocialTeamInfo(u, a);
                r["team"] = placed["team"];
                r["leagueMember"] = placed["leagueMember"];
                return r;
            };
        }

        JObject Social { get { return social; } }

        JArray Friendships { get { return (JArray)Social["friendships"]; } }
        JArray Feeds { get { return (JArray)Social["feeds"]; } }
        JArray Clubhouses { get { return (JArray)Social["clubhouses"]; } }

        static long TeamId(JObject user)
        {
            return (long)user["team"]["teamId"];
        }

        JObject UserOfTeam(long teamId)
        {
            return users.FirstOrDefault(u => TeamId(u) == teamId);
        }

        // A user's team, or one of the other teams of the seed.
        JObject TeamById(long teamId)
        {
            JObject user = UserOfTeam(teamId);
            if (user != null) return (JObject)user["team"];
            JObject team = (JObject)Social["teams"].FirstOrDefault(t => (long)t["teamId"] == teamId);
            if (team == null) throw new ApiError(1016, "InvalidOpponent", "unknown team " + teamId);
            return team;
        }

        // The BaseTeamResult fields of a team, with its clubhouse when it has joined one.
        JObject BaseTeam(long teamId)
        {
            JObject r = BaseTeam(TeamById(teamId));
            JObject club = ClubhouseOfTeam(teamId);
            if (club != null)
            {
                r["clubhouseId"] = club["id"];
                r["clubhouseName"] = club["name"];
            }
            return r;
        }

        static int Stat(JObject team, string name)
        {
            return (int?)team["stats"][name] ?? 0;
        }

        JObject SocialInitialData(JObject user, JObject r)
        {
            r["friendsData"] = FriendsData(user);
            r["friendCollectAvailable"] = r["friendsData"]["friendCollectAvailable"];
            JObject group = CurrentGroupOf(TeamId(user));
            r["leagueEvent"] = group == null ? null : LeagueEvent();
            r["leagueGroup"] = group == null ? null : LeagueGroup(group);
            r["leagueMember"] = group == null ? null : LeagueMember(group, TeamId(user));
            r["leagueCollectAvailable"] = Social["leagueGroups"].Any(g => g["uncollected"] != null && g["uncollected"].Any(t => (long)t == TeamId(user)));
            r["leaderboardCollectAvailable"] = Social["leaderboard"]["uncollected"].Any(p => (long)p["teamId"] == TeamId(user));
            JObject club = ClubhouseOfTeam(TeamId(user));
            r["clubhouseMember"] = club == null ? null : ClubhouseMember(club, Member(club, TeamId(user)));
            r["clubhouseActionRequired"] = club != null && Role(club, TeamId(user)) != 3 && club["members"].Any(m => (int)m["state"] == 2);
            return r;
        }

        // Any team's record, league place and clubhouse; a user's team with its lineup (the other teams show none).
        JToken SocialTeamInfo(JObject user, JObject args)
        {
            long teamId = (long?)args["teamId"] ?? 0;
            JObject team = (JObject)TeamById(teamId).DeepClone(), owner = UserOfTeam(teamId);
            foreach (JProperty p in BaseTeam(teamId).Properties()) team[p.Name] = p.Value;
            JObject group = CurrentGroupOf(teamId), club = ClubhouseOfTeam(teamId);
            if (group != null)
            {
                team["leagueDivision"] = DivisionNumber(group["division"]);
                team["leagueGroupPosition"] = Position(group, teamId);
            }
            if (club != null)
            {
                team["clubhouseMemberId"] = Member(club, teamId)["id"];
                team["clubhouseRole"] = Role(club, teamId);
            }
            JObject lineup = new JObject { { "battingLineup", new JArray() }, { "fieldingLineup", new JArray() }, { "bench", new JArray() }, { "players", new JArray() }, { "relievers", new JArray() } };
            if (owner != null)
            {
                foreach (string key in new[] { "battingLineup", "fieldingLineup", "bench", "players" }) lineup[key] = owner["roster"][key].DeepClone();
                lineup["relievers"] = new JArray(owner["pitcherSlots"].SelectMany(slot => slot["relieverIds"]).Select(i => i.DeepClone()));
            }
            return new JObject
            {
                { "team", team }, { "lineup", lineup }, { "isNpcTeam", false }, { "stats", team["stats"].DeepClone() },
                { "leagueMember", group == null ? null : LeagueMember(group, teamId) }
            };
        }

        // ---- friends ----

        JToken FriendshipWith(long me, long other)
        {
            return Friendships.FirstOrDefault(f => f["teamIds"].Any(t => (long)t == me) && f["teamIds"].Any(t => (long)t == other));
        }

        static long OtherTeam(JToken friendship, long me)
        {
            return friendship["teamIds"].Select(t => (long)t).First(t => t != me);
        }

        static bool Unread(JToken message, long me)
        {
            return message["teamIds"].Any(t => (long)t == me) && !message["readBy"].Any(t => (long)t == me);
        }

        // One entry of a friend list: the team, its standing and the friendship as this team sees it.
        JObject Friend(long me, long other, JToken friendship)
        {
            JObject r = BaseTeam(other), team = TeamById(other);
            r["wins"] = Stat(team, "wins");
            r["losses"] = Stat(team, "losses");
            r["hits"] = Stat(team, "hits");
            r["coins"] = Stat(team, "earnings");
            r["totalFriendlyWins"] = Stat(team, "friendlyWins");
            r["totalFriendlyLosses"] = Stat(team, "friendlyLosses");
            JObject group = CurrentGroupOf(other);
            if (group != null)
            {
                r["leagueDivision"] = group["division"];
                r["leaguePosition"] = Position(group, other);
            }
            r["hasFreeFriendlyGame"] = true;
            r["state"] = 0;
            r["friendlyGame"] = null;
            FriendlyGameWith(me, other, r);
            r["friendshipState"] = friendship == null ? 1 : (int)friendship["state"];
            r["senderTeamId"] = friendship == null ? null : friendship["senderTeamId"];
            r["acceptanceAcknowledged"] = friendship == null || friendship["acknowledged"].Any(t => (long)t == me);
            r["hasUnreadMessages"] = Feeds.Any(m => Unread(m, me) && m["teamIds"].Any(t => (long)t == other));
            return r;
        }

        // The user's own team heads the list (the client counts it out of the friend slots).
        JObject FriendsData(JObject user)
        {
            long me = TeamId(user);
            JArray friends = new JArray(Friend(me, me, null));
            foreach (JToken f in Friendships.Where(f => f["teamIds"].Any(t => (long)t == me))) friends.Add(Friend(me, OtherTeam(f, me), f));
            return new JObject
            {
                { "friends", friends }, { "referralsCompleted", user["user"]["referralsCompleted"] }, { "referralsCollected", user["user"]["referralsCollected"] },
                { "friendCollectAvailable", ReferralRewardsLeft(user) > 0 }, { "pendingFriendlyGames", PendingFriendlyGames(user) }, { "friendlyWins", Stat((JObject)user["team"], "friendlyWins") },
                { "friendlyLosses", Stat((JObject)user["team"], "friendlyLosses") }
            };
        }

        JToken AcknowledgeAcceptedFriendships(JObject user, JObject args)
        {
            long me = TeamId(user);
            foreach (JToken id in args["acceptedFriendTeamIds"] ?? new JArray())
            {
                JToken f = FriendshipWith(me, (long)id);
                if (f != null && (int)f["state"] == 1 && !f["acknowledged"].Any(t => (long)t == me)) ((JArray)f["acknowledged"]).Add(me);
            }
            return new JObject();
        }

        // Only the team a pending friendship was sent to accepts it.
        JToken AcceptFriendship(JObject user, JObject args)
        {
            long me = TeamId(user), other = (long)args["teamId"];
            JToken f = FriendshipWith(me, other);
            if (f == null || (int)f["state"] != 2) throw new ApiError(1241, "NotPendingFriend", "no pending friendship with that team");
            if ((long)f["senderTeamId"] == me) throw new ApiError(1244, "NotFriendshipRecipient", "the friendship was sent by this team");
            f["state"] = 1;
            f["acknowledged"] = new JArray(me);
            return Friend(me, other, f);
        }

        JToken BlockFriend(JObject user, JObject args)
        {
            long me = TeamId(user), other = (long)args["teamId"];
            JToken f = FriendshipWith(me, other);
            if (f == null) throw new ApiError(1099, "NotAFriend", "not a friend");
            f["state"] = 3;
            f["senderTeamId"] = me;
            return new JObject();
        }

        JToken RemoveFriend(JObject user, JObject args)
        {
            JToken f = FriendshipWith(TeamId(user), (long)args["teamId"]);
            if (f == null) throw new ApiError(1099, "NotAFriend", "not a friend");
            f.Remove();
            return new JObject();
        }

        // A new friendship waits for the other team to accept it.
        JToken SendFriendship(JObject user, JObject args)
        {
            long me = TeamId(user), other = (long)args["teamId"];
            if (other == me) throw new ApiError(1100, "CannotFriendSelf", "cannot friend your own team");
            TeamById(other);
            JToken f = FriendshipWith(me, other);
            if (f != null) throw (int)f["state"] == 3 ? new ApiError(1243, "FriendIsBlocked", "friend is blocked") : new ApiError(1096, "AlreadyFriends", "already friends");
            if (FriendCount(me) >= (int)Settings["friendSettings"]["friendCap"]) throw new ApiError(1098, "MaxFriends", "friend list is full");
            f = new JObject { { "teamIds", new JArray(me, other) }, { "senderTeamId", me }, { "state", 2 }, { "acknowledged", new JArray() } };
            Friendships.Add(f);
            return Friend(me, other, f);
        }

        int FriendCount(long me)
        {
            return Friendships.Count(f => f["teamIds"].Any(t => (long)t == me) && (int)f["state"] != 3);
        }

        // A friend's referral code makes the two friends at once; the code's owner earns a referral to collect.
        JToken AcceptFriendReferral(JObject user, JObject args)
        {
            string code = Text(args, "code").Trim();
            JObject owner = Letters(code).Length == 0 ? null : users.FirstOrDefault(u => Letters((string)u["user"]["referralCode"]) == Letters(code));
            if (owner == null) throw new ApiError(1095, "InvalidReferralCode", "There is no team with the code " + code + ".");
            long me = TeamId(user), other = TeamId(owner);
            if (owner == user) throw new ApiError(1100, "CannotFriendSelf", "That is your own code.");
            JToken f = FriendshipWith(me, other);
            if (f != null && (int)f["state"] != 2) throw new ApiError(1096, "AlreadyFriends", "You are already friends with that team.");
            if (FriendCount(me) >= (int)Settings["friendSettings"]["friendCap"]) throw new ApiError(1098, "MaxFriends", "Your friend list is full.");
            // The code stands for its owner's invitation: the owner is told once the friendship is made.
            if (f == null) Friendships.Add(f = new JObject { { "teamIds", new JArray(other, me) } });
            f["senderTeamId"] = other;
            f["state"] = 1;
            f["acknowledged"] = new JArray(me);
            owner["user"]["referralsCompleted"] = (int)owner["user"]["referralsCompleted"] + 1;
            return new JObject { { "friend", Friend(me, other, f) }, { "itemContainer", null }, { "balance", user["balance"].DeepClone() } };
        }

        // A code as the client's entry shows it: its letters, in capitals, the dashes between groups left out.
        static string Letters(string code)
        {
            return new string((code ?? "").ToUpperInvariant().Where(c => c >= 'A' && c <= 'Z').ToArray());
        }

        // Each shared invite up to the cap earns the invite coins.
        JToken RegisterInviteSent(JObject user, JObject args)
        {
            JObject friendSettings = (JObject)Settings["friendSettings"];
            int sent = (int)user["user"]["invitesSent"] + 1;
            user["user"]["invitesSent"] = sent;
            if (sent <= (int)friendSettings["inviteRewardCap"]) user["balance"]["basic"] = (long)user["balance"]["basic"] + (int)friendSettings["inviteRewardCoins"];
            return new JObject { { "invitesSent", sent }, { "balance", user["balance"].DeepClone() } };
        }

        int ReferralRewardsLeft(JObject user)
        {
            int cap = (int)Settings["friendSettings"]["referralRewardCap"];
            return Math.Min((int)user["user"]["referralsCompleted"], cap) - (int)user["user"]["referralsCollected"];
        }

        // The coins for each referral not yet collected, and the milestone items passed on the way.
        JToken CollectReferralRewards(JObject user, JObject args)
        {
            int left = ReferralRewardsLeft(user);
            if (left <= 0) throw new ApiError(1097, "MaxReferralsRewarded", "no referral rewards to collect");
            JObject friendSettings = (JObject)Settings["friendSettings"];
            int from = (int)user["user"]["referralsCollected"], to = from + left;
            int coins = left * (int)friendSettings["referralRewardCoins"];
            JArray items = new JArray(Item(1, coins + " Coins", "coins.referral", coins));
            foreach (JProperty milestone in ((JObject)friendSettings["referralRewardMilestones"]).Properties())
                if (int.Parse(milestone.Name) > from && int.Parse(milestone.Name) <= to) items.Add(milestone.Value.DeepClone());
            user["user"]["referralsCollected"] = to;
            // Credited straight to the balance: no container, so no pack to open.
            GrantReward(user, items);
            return new JObject { { "user", UserResult(user) }, { "itemContainer", null }, { "balance", user["balance"].DeepClone() } };
        }

        JObject FeedBetween(long me, long other)
        {
            JArray messages = new JArray();
            foreach (JToken m in Feeds.Where(m => m["teamIds"].Any(t => (long)t == me) && m["teamIds"].Any(t => (long)t == other)))
            {
                if (!m["readBy"].Any(t => (long)t == me)) ((JArray)m["readBy"]).Add(me);
                messages.Add(FeedMessage(m));
            }
            return new JObject { { "feedMessages", messages } };
        }

        JObject FeedMessage(JToken m)
        {
            long created = m["created"] != null ? (long)m["created"] : Now() - (long)m["minutesAgo"] * 60000;
            return new JObject { { "actor", (string)m["actor"] }, { "createdOnDelta", created - Now() }, { "text", m["text"] } };
        }

        JToken GetFriendFeed(JObject user, JObject args)
        {
            long me = TeamId(user), other = (long)args["teamId"];
            if (FriendshipWith(me, other) == null) throw new ApiError(1099, "NotAFriend", "not a friend");
            return FeedBetween(me, other);
        }

        // Friends who have accepted each other write to their shared feed.
        JToken SendFriendFeedMessage(JObject user, JObject args)
        {
            long me = TeamId(user), other = (long)args["teamId"];
            JToken f = FriendshipWith(me, other);
            if (f == null || (int)f["state"] != 1) throw new ApiError(1242, "NotAcceptedFriend", "not an accepted friend");
            string text = CheckedText(args, "text");
            Feeds.Add(new JObject { { "teamIds", new JArray(me, other) }, { "actor", me.ToString() }, { "text", text }, { "created", Now() }, { "readBy", new JArray(me) } });
            return FeedBetween(me, other);
        }

        string CheckedText(JObject args, string key)
        {
            string text = Text(args, key).Trim();
            if (text.Length == 0) throw new ApiError(1248, "TextIsEmpty", "text is empty");
            if (text.Length > (int)Settings["feedMessageCharacterLimit"]) throw new ApiError(1247, "TextExceedsCharacterLimit", "text is too long");
            return text;
        }

        // ---- leagues ----

        JObject CurrentGroupOf(long teamId)
        {
            return (JObject)Social["leagueGroups"].FirstOrDefault(g => g["lastWeek"] == null && g["members"].Any(m => (long)m["teamId"] == teamId));
        }

        // Members ranked by points, the longer streak first on a tie.
        static List<JToken> Ranked(JObject group)
        {
            return group["members"].OrderByDescending(m => (int)m["points"]).ThenByDescending(m => (int)m["winStreakCount"]).ToList();
        }

        static int Position(JObject group, long teamId)
        {
            return Ranked(group).FindIndex(m => (long)m["teamId"] == teamId) + 1;
        }

        static int DivisionNumber(JToken division)
        {
            return (int)(LeagueDivision)Enum.Parse(typeof(LeagueDivision), (string)division);
        }

        enum LeagueDivision { None, AmateurIII, AmateurII, AmateurI, MinorsIII, MinorsII, MinorsI, AIII, AII, AI, AAIII, AAII, AAI, AAAIII, AAAII, AAAI, MajorsIII, MajorsII, MajorsI, AllStarIII, AllStarII, AllStarI, HallOfFame }

        // The week runs from Monday 00:00 UTC.
        JObject LeagueEvent()
        {
            DateTime today = DateTime.UtcNow.Date;
            DateTime start = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            long startMs = new DateTimeOffset(start, TimeSpan.Zero).ToUnixTimeMilliseconds();
            long hours = (long)Social["leagueEvent"]["weekHours"];
            return new JObject
            {
                { "startsOnDelta", startMs - Now() }, { "endsOnDelta", startMs + hours * 3600000L - Now() },
                { "playoffsWindowHours", Social["leagueEvent"]["playoffsWindowHours"] }
            };
        }

        static JObject LeagueGroup(JObject group)
        {
            return new JObject
            {
                { "division", DivisionNumber(group["division"]) }, { "numMembers", group["members"].Count() }, { "numPromoted", group["numPromoted"] },
                { "numDemoted", group["numDemoted"] }, { "streakRewards", group["streakRewards"].DeepClone() }, { "state", group["state"] }
            };
        }

        // A team's place in a group: the top ones go up a division, the bottom ones down.
        JObject LeagueMember(JObject group, long teamId)
        {
            JToken m = group["members"].First(x => (long)x["teamId"] == teamId);
            int position = Position(group, teamId), count = group["members"].Count(), division = DivisionNumber(group["division"]);
            int next = position <= (int)group["numPromoted"] ? Math.Min(division + 1, (int)Settings["maxLeagueDivision"])
                : position > count - (int)group["numDemoted"] ? Math.Max(division - 1, 1) : division;
            long tomorrow = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1), TimeSpan.Zero).ToUnixTimeMilliseconds() - Now();
            JObject r = BaseTeam(teamId);
            r["id"] = (long)group["id"] * 100000 + teamId;
            r["division"] = division;
            r["position"] = position;
            r["positionDelta"] = 0;
            r["positionDeltaDirection"] = 0;
            r["points"] = m["points"];
            r["winStreakCount"] = m["winStreakCount"];
            r["winStreakExpiresOnDelta"] = (int)m["winStreakCount"] > 0 ? tomorrow : 0;
            r["numRevengesRemaining"] = RevengesLeft(m);
            r["revengesResetOnDelta"] = tomorrow;
            r["nextDivision"] = next;
            r["createdOnDelta"] = (long)LeagueEvent()["startsOnDelta"];
            return r;
        }

        // A league game as the user's history shows it; one lost at another team's ground can be avenged.
        JObject GameHistoryEntry(JToken game, int index, long me)
        {
            bool lostAway = (long)game["awayTeamId"] == me && game["homeRuns"].Sum(x => (int)x) > game["awayRuns"].Sum(x => (int)x);
            JObject r = new JObject { { "id", 9000 + index }, { "isRematchAvailable", lostAway && game["rematched"] == null }, { "isRematchSuccess", (bool?)game["rematched"] == true } };
            foreach (string side in new[] { "away", "home" })
            {
                long teamId = (long)game[side + "TeamId"];
                JObject team = TeamById(teamId), club = ClubhouseOfTeam(teamId);
                JArray runs = (JArray)game[side + "Runs"];
                r[side + "TeamId"] = teamId;
                r[side + "TeamName"] = team["name"];
                r[side + "TeamLocation"] = team["location"];
                r[side + "TeamLevel"] = team["level"];
                r[side + "BattingAbility"] = team["battingAbility"];
                r[side + "BenchAbility"] = team["benchAbility"];
                r[side + "PitchingAbility"] = team["pitchingAbility"];
                r[side + "ClubhouseName"] = club == null ? null : club["name"];
                r[side + "ClubhouseId"] = club == null ? null : club["id"];
                r[side + "TeamWins"] = Stat(team, "wins");
                r[side + "TeamLosses"] = Stat(team, "losses");
                r[side + "TeamLogoSku"] = team["logoSku"];
                r[side + "InningRuns"] = runs.DeepClone();
                r[side + "HitCount"] = runs.Sum(x => (int)x) * 2 + 3;
                r[side + "ErrorCount"] = 0;
            }
            return r;
        }

        JToken GetLeagueData(JObject user, JObject args)
        {
            long me = TeamId(user);
            JObject group = (int)user["team"]["level"] < (int)Settings["unlockLeaguesLevel"] ? null : CurrentGroupOf(me);
            JObject r = new JObject
            {
                { "leagueEvent", group == null ? null : LeagueEvent() }, { "group", group == null ? null : LeagueGroup(group) },
                { "thisWeekCurrentMember", group == null ? null : LeagueMember(group, me) }, { "thisWeekOtherMembers", new JArray() },
                { "lastWeekResults", new JArray() }, { "uncollectedRewards", new JArray() }, { "recentGames", new JArray() }
            };
            if (group == null) return r;
            foreach (JToken m in Ranked(group).Where(m => (long)m["teamId"] != me)) ((JArray)r["thisWeekOtherMembers"]).Add(LeagueMember(group, (long)m["teamId"]));
            JObject last = (JObject)Social["leagueGroups"].FirstOrDefault(g => g["lastWeek"] != null && g["members"].Any(m => (long)m["teamId"] == me));
            if (last != null)
            {
                foreach (JToken m in Ranked(last)) ((JArray)r["lastWeekResults"]).Add(LeagueMember(last, (long)m["teamId"]));
                if (last["uncollected"].Any(t => (long)t == me)) ((JArray)r["uncollectedRewards"]).Add(LeagueMember(last, me));
            }
            JArray games = (JArray)Social["leagueGames"];
            for (int i = 0; i < games.Count; i++)
                if ((long)games[i]["awayTeamId"] == me || (long)games[i]["homeTeamId"] == me) ((JArray)r["recentGames"]).Add(GameHistoryEntry(games[i], i, me));
            return r;
        }

        // Last week's place earns the division's reward for that position, once.
        JToken CollectLeaguePositionRewards(JObject user, JObject args)
        {
            long me = TeamId(user), id = (long)args["id"];
            JObject group = (JObject)Social["leagueGroups"].FirstOrDefault(g => g["lastWeek"] != null && (long)g["id"] * 100000 + me == id);
            if (group == null) throw new ApiError(1091, "InvalidLeagueMember", "no such league member");
            JToken mark = group["uncollected"].FirstOrDefault(t => (long)t == me);
            if (mark == null) throw new ApiError(1090, "InvalidLeagueMemberCollectState", "reward already collected");
            int position = Position(group, me);
            JToken reward = Settings["leaguePositionRewardsTables"][(string)group["division"]]
                .FirstOrDefault(x => position >= (int)x["startValue"] && (x["endValue"].Type == JTokenType.Null || position <= (int)x["endValue"]));
            mark.Remove();
            JObject container = GrantReward(user, reward == null ? new JArray() : reward["items"]);
            return new JObject { { "balance", user["balance"].DeepClone() }, { "itemContainer", container } };
        }

        // ---- leaderboards ----

        static readonly string[] StatKeys = { "", "wins", "hits", "runs", "earnings", "homeruns", "strikeouts" };
        static readonly string[] StatNames = { "None", "Wins", "Hits", "Runs", "Earnings", "HomeRuns", "Strikeouts" };

        // Every team, the users' and the others, ranked on one statistic.
        List<JObject> Standings(int stat)
        {
            IEnumerable<JObject> teams = users.Select(u => (JObject)u["team"]).Concat(Social["teams"].Cast<JObject>());
            return teams.OrderByDescending(t => Stat(t, StatKeys[stat])).ThenBy(t => (long)t["teamId"]).ToList();
        }

        JObject LeaderboardEntry(List<JObject> standings, int index, int stat)
        {
            JObject r = BaseTeam((long)standings[index]["teamId"]);
            r["position"] = index + 1;
            r["value"] = Stat(standings[index], StatKeys[stat]);
            return r;
        }

        JArray LeaderboardRewards(int stat, int position)
        {
            JToken def = Social["leaderboard"]["rewardDefs"][StatNames[stat]].FirstOrDefault(d => position >= (int)d["lowerBound"] && position <= (int)d["upperBound"]);
            return def == null ? new JArray() : (JArray)def["items"].DeepClone();
        }

        JToken GetLeaderboardData(JObject user, JObject args)
        {
            long start = new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero).ToUnixTimeMilliseconds();
            JObject leaderboard = (JObject)Social["leaderboard"];
            JArray uncollected = new JArray();
            foreach (JToken p in leaderboard["uncollected"].Where(p => (long)p["teamId"] == TeamId(user)))
            {
                int stat = (int)p["statistic"];
                List<JObject> standings = Standings(stat);
                JArray top = new JArray();
                for (int i = 0; i < Math.Min(3, standings.Count); i++)
                {
                    JObject finisher = LeaderboardEntry(standings, i, stat);
                    finisher["rewards"] = LeaderboardRewards(stat, i + 1);
                    top.Add(finisher);
                }
                long days = (int)p["window"] == 2 ? 7 : 1;
                uncollected.Add(new JObject
                {
                    { "window", p["window"] }, { "statistic", stat }, { "startsOnDelta", start - days * 86400000L - Now() }, { "endsOnDelta", start - Now() },
                    { "position", p["position"] }, { "value", p["value"] }, { "participantId", p["participantId"] },
                    { "rewards", LeaderboardRewards(stat, (int)p["position"]) }, { "topFinishers", top }
                });
            }
            JObject currentEvent = new JObject
            {
                { "startsOnDelta", start - Now() }, { "endsOnDelta", start + 86400000L - Now() },
                { "stats", leaderboard["stats"].DeepClone() }, { "rewardDefs", leaderboard["rewardDefs"].DeepClone() }
            };
            return new JObject { { "currentEvent", currentEvent }, { "uncollectedRewards", uncollected } };
        }

        JToken GetLeaderboardEntries(JObject user, JObject args)
        {
            int stat = (int?)args["stat"] ?? 1, from = Math.Max(0, (int?)args["startingIndex"] ?? 0), count = (int?)args["numEntries"] ?? 50;
            if (stat < 1 || stat >= StatKeys.Length) throw new ApiError(102, "InvalidRequestBody", "unknown statistic");
            List<JObject> standings = Standings(stat);
            JArray entries = new JArray();
            for (int i = from; i < Math.Min(standings.Count, from + count); i++) entries.Add(LeaderboardEntry(standings, i, stat));
            int mine = standings.FindIndex(t => (long)t["teamId"] == TeamId(user));
            if (mine >= 0 && (mine < from || mine >= from + count)) entries.Add(LeaderboardEntry(standings, mine, stat));
            return new JObject { { "entries", entries } };
        }

        JToken CollectLeaderboardRewards(JObject user, JObject args)
        {
            JToken p = Social["leaderboard"]["uncollected"].FirstOrDefault(x => (long)x["participantId"] == ((long?)args["participantId"] ?? 0) && (long)x["teamId"] == TeamId(user));
            if (p == null) throw new ApiError(1092, "InvalidLeaderboardParticipant", "no such leaderboard reward");
            p.Remove();
            JObject container = GrantReward(user, LeaderboardRewards((int)p["statistic"], (int)p["position"]));
            return new JObject { { "balance", user["balance"].DeepClone() }, { "itemContainer", container } };
        }

        // ---- achievements ----

        // The next unclaimed level's reward, once it has been achieved.
        JToken CollectAchievementReward(JObject user, JObject args)
        {
            string id = Text(args, "achievementId");
            JToken def = Settings["achievements"].FirstOrDefault(a => (string)a["id"] == id);
            JToken progress = user["achievementsProgress"].FirstOrDefault(a => (string)a["achievementId"] == id);
            if (def == null || progress == null) throw new ApiError(1122, "AchievementDoesntExist", "no achievement " + id);
            int claimed = (int)progress["levelClaimed"];
            if (claimed >= def["levels"].Count()) throw new ApiError(1123, "AchievementRewardAlreadyCollected", "every level is collected");
            if (claimed >= (int)progress["levelAchieved"]) throw new ApiError(1234, "AchievementNotEligibleForReward", "the next level is not achieved");
            GrantReward(user, new JArray(def["levels"][claimed]["reward"].DeepClone()));
            progress["levelClaimed"] = claimed + 1;
            return new JObject
            {
                { "achievementId", id }, { "levelAchieved", progress["levelAchieved"] }, { "levelClaimed", progress["levelClaimed"] },
                { "progress", progress["progress"] }, { "balanceResult", user["balance"].DeepClone() }
            };
        }

        // ---- clubhouses ----

        JObject ClubhouseOfTeam(long teamId)
        {
            return (JObject)Clubhouses.FirstOrDefault(c => c["members"].Any(m => (long)m["teamId"] == teamId && (int)m["state"] == 1));
        }

        static JToken Member(JObject club, long teamId)
        {
            return club["members"].FirstOrDefault(m => (long)m["teamId"] == teamId);
        }

        static int Role(JObject club, long teamId)
        {
            JToken m = Member(club, teamId);
            return m == null ? 0 : (int)m["role"];
        }

        // The user's clubhouse; with officers set, only its owner or an officer may act.
        JObject OwnClubhouse(JObject user, bool officers)
        {
            JObject club = ClubhouseOfTeam(TeamId(user));
            if (club == null) throw new ApiError(1114, "NotClubhouseMember", "not a clubhouse member");
            if (officers && Role(club, TeamId(user)) > 2) throw new ApiError(1109, "ClubhouseActionNotAuthorized", "only the owner and officers may do that");
            return club;
        }

        JObject Goal(JToken goal)
        {
            JObject r = (JObject)goal.DeepClone();
            r["expiresOnDelta"] = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1).AddHours(6), TimeSpan.Zero).ToUnixTimeMilliseconds() - Now();
            return r;
        }

        JObject ClubhouseResult(JObject club)
        {
            JObject r = new JObject();
            foreach (JProperty p in club.Properties().Where(p => p.Name != "members" && p.Name != "messages")) r[p.Name] = p.Value.DeepClone();
            r["memberCount"] = club["members"].Count(m => (int)m["state"] == 1);
            // The club's goal is done once completed; each member collects its reward through its own (team) goal.
            JObject goal = Goal(club["goal"]);
            goal["state"] = (int)goal["currentLevel"] >= (int)goal["maxLevel"] && (int)goal["currentValue"] >= (int)goal["maxValue"] ? 3 : 1;
            r["goal"] = goal;
            return r;
        }

        JObject ClubhouseMember(JObject club, JToken m)
        {
            long teamId = (long)m["teamId"];
            JObject r = BaseTeam(teamId);
            r["clubhouseId"] = club["id"];
            r["clubhouseName"] = club["name"];
            r["id"] = m["id"];
            r["role"] = m["role"];
            r["state"] = m["state"];
            r["bankContributions"] = m["bankContributions"];
            // The team goal as this member sees it: completed and not yet collected by it, it is to collect.
            JObject goal = Goal(club["goal"]);
            bool completed = (int)goal["currentLevel"] >= (int)goal["maxLevel"] && (int)goal["currentValue"] >= (int)goal["maxValue"];
            goal["state"] = !completed ? 1 : (int?)m["goalState"] == 3 ? 3 : 2;
            r["goal"] = goal;
            r["lastLoginDelta"] = UserOfTeam(teamId) == null ? -3600000L : 0L;
            JObject group = CurrentGroupOf(teamId);
            if (group != null)
            {
                r["leagueDivision"] = DivisionNumber(group["division"]);
                r["leagueGroupPosition"] = Position(group, teamId);
            }
            return r;
        }

        // The perks bought, as the buffs every member's players carry.
        JArray ClubhouseBuffs(JObject club)
        {
            string[] perks = { "battingVision", "battingPower", "battingLuck", "pitchingFocus", "pitchingSpeed", "pitchingMojo" };
            JArray buffs = new JArray();
            for (int i = 0; i < perks.Length; i++)
            {
                int level = (int)club[perks[i] + "PerkLevel"];
                if (level > 0)
                    buffs.Add(new JObject
                    {
                        { "id", (long)club["id"] * 10 + i }, { "scope", 1 }, { "buffType", 9 }, { "effectType", 53 + i },
                        { "amount", level * (int)Settings["clubhousePerksLevelIncrement"] }, { "state", 1 }
                    });
            }
            return buffs;
        }

        JObject ClubhouseData(JObject club)
        {
            return new JObject
            {
                { "clubhouse", ClubhouseResult(club) }, { "members", new JArray(club["members"].Select(m => ClubhouseMember(club, m))) },
                { "messages", new JArray(club["messages"].Select(m => { JObject r = FeedMessage(m); r["messageType"] = m["messageType"]; return r; })) },
                { "buffs", ClubhouseBuffs(club) }
            };
        }

        void SystemMessage(JObject club, string text)
        {
            ((JArray)club["messages"]).Add(new JObject { { "actor", club["id"].ToString() }, { "text", text }, { "messageType", 1 }, { "created", Now() } });
        }

        // By id any clubhouse (none when it is gone); without one, the user's own (none when not a member).
        JToken GetClubhouseData(JObject user, JObject args)
        {
            long? id = (long?)args["id"];
            JObject club = id.HasValue ? (JObject)Clubhouses.FirstOrDefault(c => (long)c["id"] == id.Value) : ClubhouseOfTeam(TeamId(user));
            if (club == null && !id.HasValue) club = (JObject)Clubhouses.FirstOrDefault(c => c["members"].Any(m => (long)m["teamId"] == TeamId(user)));
            return club == null ? null : ClubhouseData(club);
        }

        JToken CreateClubhouse(JObject user, JObject args)
        {
            string name = Text(args, "name").Trim();
            int access = (int?)args["accessType"] ?? 1;
            if ((int)user["team"]["level"] < (int)Settings["clubhouseUnlockLevel"]) throw new ApiError(1106, "IneligibleForClubhouse", "the clubhouse opens at level " + Settings["clubhouseUnlockLevel"]);
            if (ClubhouseOfTeam(TeamId(user)) != null) throw new ApiError(1113, "AlreadyClubhouseMember", "already a clubhouse member");
            if (name.Length == 0 || Clubhouses.Any(c => string.Equals((string)c["name"], name, StringComparison.OrdinalIgnoreCase)))
                throw new ApiError(1105, "InvalidClubhouseName", "That clubhouse name is taken or empty.");
            int cost = (int)Settings["clubhouseCreateCost"];
            if ((long)user["balance"]["basic"] < cost) throw new ApiError(1018, "BasicCurrencyInsufficientFunds", "not enough coins");
            user["balance"]["basic"] = (long)user["balance"]["basic"] - cost;
            LeaveAllApplications(TeamId(user));
            long id = Clubhouses.Select(c => (long)c["id"]).DefaultIfEmpty(0).Max() + 1;
            JObject club = new JObject
            {
                { "id", id }, { "identifier", "CH" + id }, { "name", name }, { "description", "" }, { "message", "" }, { "logoSku", user["team"]["logoSku"] },
                { "accessType", access == 2 ? 2 : 1 }, { "bankBalance", 0 }, { "goal", Social["clubhouseGoal"].DeepClone() },
                { "battingVisionPerkLevel", 0 }, { "battingPowerPerkLevel", 0 }, { "battingLuckPerkLevel", 0 },
                { "pitchingFocusPerkLevel", 0 }, { "pitchingSpeedPerkLevel", 0 }, { "pitchingMojoPerkLevel", 0 },
                { "members", new JArray() }, { "messages", new JArray() }
            };
            AddMember(user, club, 1, 1);
            Clubhouses.Add(club);
            SystemMessage(club, user["team"]["name"] + " founded the clubhouse.");
            return new JObject { { "clubhouseData", ClubhouseData(club) }, { "balance", user["balance"].DeepClone() } };
        }

        JToken AddMember(JObject user, JObject club, int role, int state)
        {
            long memberId = Clubhouses.SelectMany(c => c["members"]).Select(x => (long)x["id"]).DefaultIfEmpty(0).Max() + 1;
            JObject m = new JObject { { "id", memberId }, { "teamId", TeamId(user) }, { "role", role }, { "state", state }, { "bankContributions", 0 } };
            ((JArray)club["members"]).Add(m);
            if (state == 1) user["user"]["clubhouseMemberId"] = memberId;
            return m;
        }

        void LeaveAllApplications(long teamId)
        {
            foreach (JObject c in Clubhouses) foreach (JToken m in c["members"].Where(m => (long)m["teamId"] == teamId).ToList()) m.Remove();
        }

        JToken FindClubhouse(JObject user, JObject args)
        {
            string name = Text(args, "name").Trim();
            bool joinableOnly = (bool?)args["joinableOnly"] ?? false;
            int max = (int)Settings["clubhouseMaxMemberCount"];
            IEnumerable<JObject> found = Clubhouses.Cast<JObject>().Where(c => ((string)c["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0
                || string.Equals((string)c["identifier"], name, StringComparison.OrdinalIgnoreCase));
            if (joinableOnly) found = found.Where(c => (int)c["accessType"] == 1 && c["members"].Count(m => (int)m["state"] == 1) < max);
            long me = TeamId(user);
            return new JObject
            {
                { "clubhouses", new JArray(found.Select(ClubhouseResult)) },
                { "pendingClubhouseIds", new JArray(Clubhouses.Where(c => c["members"].Any(m => (long)m["teamId"] == me && (int)m["state"] == 2)).Select(c => c["id"])) }
            };
        }

        // A public clubhouse takes the team at once; a private one keeps it pending until an officer accepts it.
        JToken JoinClubhouse(JObject user, JObject args)
        {
            JObject club = (JObject)Clubhouses.FirstOrDefault(c => (long)c["id"] == ((long?)args["id"] ?? 0));
            if (club == null) throw new ApiError(1107, "InvalidClubhouse", "no such clubhouse");
            if ((int)user["team"]["level"] < (int)Settings["clubhouseUnlockLevel"]) throw new ApiError(1106, "IneligibleForClubhouse", "the clubhouse opens at level " + Settings["clubhouseUnlockLevel"]);
            if (ClubhouseOfTeam(TeamId(user)) != null) throw new ApiError(1113, "AlreadyClubhouseMember", "already a clubhouse member");
            if (club["members"].Count(x => (int)x["state"] == 1) >= (int)Settings["clubhouseMaxMemberCount"]) throw new ApiError(1108, "ClubhouseFull", "That clubhouse is full.");
            JToken existing = Member(club, TeamId(user));
            if (existing != null) return ClubhouseMember(club, existing);
            bool open = (int)club["accessType"] == 1;
            if (open) LeaveAllApplications(TeamId(user));
            JToken m = AddMember(user, club, 3, open ? 1 : 2);
            if (open) SystemMessage(club, user["team"]["name"] + " joined the clubhouse.");
            return ClubhouseMember(club, m);
        }

        // The owner leaving hands the clubhouse to the longest-standing officer (or member); the last one out closes it.
        JToken LeaveClubhouse(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, false);
            JToken me = Member(club, TeamId(user));
            me.Remove();
            user["user"]["clubhouseMemberId"] = 0;
            List<JToken> joined = club["members"].Where(m => (int)m["state"] == 1).ToList();
            if (joined.Count == 0) club.Remove();
            else
            {
                if ((int)me["role"] == 1) joined.OrderBy(m => (int)m["role"]).ThenBy(m => (long)m["id"]).First()["role"] = 1;
                SystemMessage(club, user["team"]["name"] + " left the clubhouse.");
            }
            return new JObject();
        }

        JToken SendClubhouseChatMessage(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, false);
            ((JArray)club["messages"]).Add(new JObject { { "actor", TeamId(user).ToString() }, { "text", CheckedText(args, "text") }, { "messageType", 2 }, { "created", Now() } });
            return ClubhouseData(club);
        }

        JToken UpdateClubhouseAccessType(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, true);
            int access = (int?)args["accessType"] ?? 0;
            if (access != 1 && access != 2) throw new ApiError(102, "InvalidRequestBody", "unknown access type");
            club["accessType"] = access;
            return new JObject();
        }

        JToken Applicant(JObject club, JObject args)
        {
            JToken m = club["members"].FirstOrDefault(x => (long)x["id"] == ((long?)args["memberId"] ?? 0));
            if (m == null) throw new ApiError(1115, "ClubhouseApplicantNotFound", "no such member");
            return m;
        }

        JToken AcceptClubhouseMember(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, true);
            JToken m = Applicant(club, args);
            if ((int)m["state"] != 2) throw new ApiError(1115, "ClubhouseApplicantNotFound", "not an applicant");
            if (club["members"].Count(x => (int)x["state"] == 1) >= (int)Settings["clubhouseMaxMemberCount"]) throw new ApiError(1108, "ClubhouseFull", "the clubhouse is full");
            long teamId = (long)m["teamId"];
            JObject applicant = UserOfTeam(teamId);
            if (ClubhouseOfTeam(teamId) != null) { m.Remove(); throw new ApiError(1113, "AlreadyClubhouseMember", "already in a clubhouse"); }
            foreach (JObject c in Clubhouses) foreach (JToken x in c["members"].Where(x => (long)x["teamId"] == teamId && x != m).ToList()) x.Remove();
            m["state"] = 1;
            if (applicant != null) applicant["user"]["clubhouseMemberId"] = m["id"];
            SystemMessage(club, TeamById(teamId)["name"] + " joined the clubhouse.");
            return ClubhouseData(club);
        }

        // Officers remove members and applicants; only the owner removes an officer.
        JToken RemoveClubhouseMember(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, true);
            JToken m = Applicant(club, args);
            if ((int)m["role"] <= Role(club, TeamId(user)) && (int)m["state"] == 1) throw new ApiError(1109, "ClubhouseActionNotAuthorized", "cannot remove that member");
            m.Remove();
            JObject removed = UserOfTeam((long)m["teamId"]);
            if (removed != null && (int)m["state"] == 1) removed["user"]["clubhouseMemberId"] = 0;
            return ClubhouseData(club);
        }

        // The owner promotes and demotes; handing over ownership makes the old owner an officer.
        JToken UpdateClubhouseMemberRole(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, true);
            if (Role(club, TeamId(user)) != 1) throw new ApiError(1109, "ClubhouseActionNotAuthorized", "only the owner changes roles");
            JToken m = Applicant(club, args);
            int role = (int?)args["memberRole"] ?? 0;
            if (role < 1 || role > 3 || (int)m["state"] != 1 || (long)m["teamId"] == TeamId(user)) throw new ApiError(1109, "ClubhouseActionNotAuthorized", "cannot give that role");
            if (role == 1) Member(club, TeamId(user))["role"] = 2;
            m["role"] = role;
            return new JObject();
        }

        // A perk's next level is paid from the clubhouse bank at the level's price.
        JToken PurchaseClubhousePerk(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, false);
            if (Role(club, TeamId(user)) != 1) throw new ApiError(1109, "ClubhouseActionNotAuthorized", "only the owner buys perks");
            string[] perks = { "", "battingVision", "battingPower", "battingLuck", "pitchingFocus", "pitchingSpeed", "pitchingMojo" };
            int ability = (int?)args["abilityId"] ?? 0, level = (int?)args["level"] ?? 0;
            if (ability < 1 || ability > 6) throw new ApiError(102, "InvalidRequestBody", "unknown ability");
            string key = perks[ability] + "PerkLevel";
            int current = (int)club[key];
            if (current >= (int)Settings["clubhousePerksMaxLevels"]) throw new ApiError(1116, "ClubhousePerkMaxLevel", "the perk is at its highest level");
            if (level != current + 1) throw new ApiError(102, "InvalidRequestBody", "level must be the next one");
            int price = (int)Settings[ability <= 3 ? "clubhousePerksBattingPrices" : "clubhousePerksPitchingPrices"][current];
            if ((int)club["bankBalance"] < price) throw new ApiError(1111, "BasicTicketInsufficientFunds", "the bank is short");
            club["bankBalance"] = (int)club["bankBalance"] - price;
            club[key] = level;
            return ClubhouseData(club);
        }

        // A completed team goal pays each member its rewards once.
        JToken CollectTeamGoalRewards(JObject user, JObject args)
        {
            JObject club = OwnClubhouse(user, false);
            JToken me = Member(club, TeamId(user));
            JObject goal = (JObject)club["goal"];
            bool completed = (int)goal["currentLevel"] >= (int)goal["maxLevel"] && (int)goal["currentValue"] >= (int)goal["maxValue"];
            if (!completed || (int?)me["goalState"] == 3) throw new ApiError(1110, "ClubhouseTeamGoalInvalidState", "no team goal reward to collect");
            // Tickets go to the member, fame to the clubhouse bank as the member's contribution.
            foreach (JToken item in goal["rewards"])
            {
                int quantity = (int)item["quantity"];
                if ((int)item["itemType"] == 23) user["balance"]["clubhouseBasicTicketBalance"] = ((int?)user["balance"]["clubhouseBasicTicketBalance"] ?? 0) + quantity;
                else if ((int)item["itemType"] == 24) user["balance"]["clubhousePremiumTicketBalance"] = ((int?)user["balance"]["clubhousePremiumTicketBalance"] ?? 0) + quantity;
                else if ((int)item["itemType"] == 25)
                {
                    club["bankBalance"] = (int)club["bankBalance"] + quantity;
                    me["bankContributions"] = (int)me["bankContributions"] + quantity;
                }
                else GrantReward(user, new JArray(item.DeepClone()));
            }
            me["goalState"] = 3;
            return new JObject { { "balance", user["balance"].DeepClone() }, { "member", ClubhouseMember(club, me) }, { "clubhouse", ClubhouseResult(club) } };
        }
    }
}
