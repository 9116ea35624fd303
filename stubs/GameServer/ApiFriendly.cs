// Stand-in for the game server's friendly games (a game between two friends, the first half played by the challenger,
// the rest by the friend) and league revenge games (a rematch of a league game lost away), kept in the social state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Api
    {
        // The league's other teams, playable over a computer roster as the opponents are.
        readonly List<JObject> leagueTeams = new List<JObject>();

        partial void FriendlyMethods()
        {
            foreach (JObject t in Social["teams"])
            {
                JObject npc = ComputerTeam(t);
                npc["team"]["stats"] = t["stats"].DeepClone();
                leagueTeams.Add(npc);
            }
            foreach (JObject f in FriendlyGames.Where(f => f["game"] == null).ToList()) SeedFriendlyGame(f);
            withSession["startFriendlyGame"] = StartFriendlyGame;
            withSession["acceptFriendlyGame"] = AcceptFriendlyGame;
            withSession["collectFriendlyGameReward"] = CollectFriendlyGameReward;
            withSession["startRematch"] = StartRematch;
        }

        JArray FriendlyGames { get { return (JArray)Social["friendlyGames"]; } }

        // A seeded game handed off: its first half played out at random by the challenger's team.
        void SeedFriendlyGame(JObject f)
        {
            JObject home = FindTeam((long)f["homeTeamId"]);
            JObject game = FriendlyGame(home, FindTeam((long)f["awayTeamId"]), null);
            f["gameId"] = game["interactiveState"]["id"];
            f["endsOn"] = DateTime.UtcNow.AddHours((int)f["hoursLeft"]).ToString("yyyy-MM-ddTHH:mm:ssZ");
            while (!HandOffDue(game)) Play(game);
            HandOff(home, game);
        }

        // The challenger's team at home, the friend's away; the challenger plays to the hand-off inning.
        JObject FriendlyGame(JObject user, JObject friend, JArray arcadeBatters)
        {
            JObject game = NewGame(user, friend, arcadeBatters);
            game["interactiveState"]["gameType"] = 4;
            game["interactiveState"]["friendlyGameState"] = 1;
            return game;
        }

        static bool HandOffDue(JObject game, int inning)
        {
            JObject state = (JObject)game["interactiveState"];
            return (int)state["gameType"] == 4 && (int?)state["friendlyGameState"] == 1 && (int)game["inning"]["number"] >= inning;
        }

        bool HandOffDue(JObject game) { return HandOffDue(game, (int)Settings["friendlyHandoffInning"]); }

        JObject FriendlyRecord(JToken gameId)
        {
            return (JObject)FriendlyGames.FirstOrDefault(f => (string)f["gameId"] == (string)gameId);
        }

        // The first half is over: the game waits for the friend.
        void HandOff(JObject user, JObject game)
        {
            JObject f = FriendlyRecord(game["interactiveState"]["id"]);
            f["state"] = 2;
            f["game"] = game.DeepClone();
            user["game"] = null;
            user["gameBatch"] = null;
        }

        JToken StartFriendlyGame(JObject user, JObject args)
        {
            if (user["game"] is JObject) throw new ApiError(1103, "GameInProgress", "a game is in progress");
            long me = TeamId(user), other = (long)args["opponentId"];
            JToken friendship = FriendshipWith(me, other);
            if (friendship == null || (int)friendship["state"] != 1) throw new ApiError(1242, "NotAcceptedFriend", "not an accepted friend");
            if (FriendlyBetween(me, other) != null) throw new ApiError(1236, "FriendlyGameAlreadyInProgress", "a friendly game with that team is on");
            JObject game = FriendlyGame(user, FindTeam(other), args["arcadeBatters"] as JArray);
            FriendlyGames.Add(new JObject
            {
                { "gameId", game["interactiveState"]["id"] }, { "homeTeamId", me }, { "awayTeamId", other }, { "state", 1 },
                { "endsOn", DateTime.UtcNow.AddHours((int)Social["friendlyGameHours"]).ToString("yyyy-MM-ddTHH:mm:ssZ") }
            });
            return StartGameResult(user, game);
        }

        // The friend takes the handed-off game from the hand-off inning on.
        JToken AcceptFriendlyGame(JObject user, JObject args)
        {
            if (user["game"] is JObject) throw new ApiError(1103, "GameInProgress", "a game is in progress");
            JObject f = FriendlyRecord(Text(args, "gameId"));
            if (f == null || (long)f["awayTeamId"] != TeamId(user)) throw new ApiError(1020, "InvalidGame", "no such game");
            if ((int)f["state"] != 2) throw new ApiError(1238, "FriendlyGameFinished", "the game is not waiting for this team");
            JObject game = (JObject)f["game"].DeepClone();
            game["interactiveState"]["friendlyGameState"] = 3;
            UserTeam(user, game)["arcadeBatters"] = args["arcadeBatters"] as JArray ?? new JArray();
            f["state"] = 3;
            user["game"] = game;
            user["gameOpponent"] = f["homeTeamId"];
            return StartGameResult(user, game);
        }

        // A game concluded: a revenge won is marked, a friendly game is over for both (given up when left).
        void GameConcluded(JObject user, JObject game, bool played, bool won)
        {
            JToken rematchId = game["interactiveState"]["rematchId"];
            if (rematchId.Type != JTokenType.Null) Social["leagueGames"][(int)(long)rematchId - 9000]["rematched"] = won;
            JObject f = FriendlyRecord(game["interactiveState"]["id"]);
            if (f == null) return;
            if (!played)
            {
                f.Remove();
                return;
            }
            f["state"] = 4;
            f["game"] = game.DeepClone();
            bool homeWon = Runs(game["homeTeam"]) > Runs(game["awayTeam"]);
            Count((JObject)FindTeam((long)f["homeTeamId"])["team"]["stats"], homeWon ? "friendlyWins" : "friendlyLosses", 1);
            Count((JObject)FindTeam((long)f["awayTeamId"])["team"]["stats"], homeWon ? "friendlyLosses" : "friendlyWins", 1);
        }

        // The challenger collects the coins of the game's outcome once it is over.
        JToken CollectFriendlyGameReward(JObject user, JObject args)
        {
            long me = TeamId(user), other = (long)args["friendTeamId"];
            JObject f = (JObject)FriendlyGames.FirstOrDefault(x => (long)x["homeTeamId"] == me && (long)x["awayTeamId"] == other && (int)x["state"] == 4);
            if (f == null) throw new ApiError(1020, "InvalidGame", "no friendly game to collect");
            bool won = Runs(f["game"]["homeTeam"]) > Runs(f["game"]["awayTeam"]);
            int coins = (int)defs["gameRewards"][won ? "winCurrency" : "lossCurrency"];
            JObject rewards = GrantReward(user, new JArray(Item(1, coins + " Coins", "coins.friendly", coins)));
            f.Remove();
            return new JObject { { "friendsData", FriendsData(user) }, { "balance", user["balance"].DeepClone() }, { "rewards", rewards }, { "pendingFriendlyGames", PendingFriendlyGames(user) } };
        }

        // The games waiting for the user: a friend's game to finish, a game over to collect.
        int PendingFriendlyGames(JObject user)
        {
            long me = TeamId(user);
            return FriendlyGames.Count(f => ((long)f["awayTeamId"] == me && (int)f["state"] == 2) || ((long)f["homeTeamId"] == me && (int)f["state"] == 4));
        }

        JObject FriendlyBetween(long me, long other)
        {
            return (JObject)FriendlyGames.FirstOrDefault(f => ((long)f["homeTeamId"] == me && (long)f["awayTeamId"] == other) || ((long)f["homeTeamId"] == other && (long)f["awayTeamId"] == me));
        }

        // The friend's game as this team sees it: the friend's half to wait for, its own to play, or the result to collect.
        void FriendlyGameWith(long me, long other, JObject friend)
        {
            JObject f = FriendlyBetween(me, other);
            if (f == null) return;
            bool challenger = (long)f["homeTeamId"] == me;
            int state = (int)f["state"], client = state == 4 ? (challenger ? 3 : 0) : state == 2 && !challenger ? 2 : 1;
            JObject game = f["game"] as JObject ?? UserOfTeam((long)f["homeTeamId"])["game"] as JObject;
            if (client == 0 || game == null) return;
            friend["state"] = client;
            friend["friendlyGame"] = new JObject
            {
                { "gameId", f["gameId"] }, { "homeTeamInfo", FriendlyTeamInfo(game["homeTeam"]) }, { "awayTeamInfo", FriendlyTeamInfo(game["awayTeam"]) },
                { "homeTeam", game["homeTeam"].DeepClone() }, { "awayTeam", game["awayTeam"].DeepClone() }, { "inning", game["inning"]["number"] },
                { "state", client }, { "endsOn", f["endsOn"] }
            };
        }

        static JObject FriendlyTeamInfo(JToken team)
        {
            return new JObject
            {
                { "teamId", team["teamId"] }, { "score", Runs(team) }, { "inningsScores", team["inningRuns"].DeepClone() }, { "hits", team["hitCount"] },
                { "errors", team["errorCount"] }, { "level", team["level"] }, { "platform", 2 }
            };
        }

        // The friend in a friendly game, as the friend list shows it.
        JObject FriendOfGame(JObject user, JObject game)
        {
            if ((int)game["interactiveState"]["gameType"] != 4) return null;
            long me = TeamId(user), other = (long)game[(long)game["homeTeam"]["teamId"] == me ? "awayTeam" : "homeTeam"]["teamId"];
            return Friend(me, other, FriendshipWith(me, other));
        }

        // ---- revenge ----

        int RevengesLeft(JToken member)
        {
            int used = (string)member["revengeDay"] == DateTime.UtcNow.ToString("yyyy-MM-dd") ? (int)member["revengesUsed"] : 0;
            return (int)Settings["revengeDailyAllowance"] - used;
        }

        // A league game lost away played again at the same ground, one of the day's revenges.
        JToken StartRematch(JObject user, JObject args)
        {
            long me = TeamId(user), id = (long?)args["gameHistoryId"] ?? 0;
            JArray games = (JArray)Social["leagueGames"];
            JToken lost = id >= 9000 && id - 9000 < games.Count ? games[(int)(id - 9000)] : null;
            if (lost == null || !(bool)GameHistoryEntry(lost, (int)(id - 9000), me)["isRematchAvailable"]) throw new ApiError(1062, "RematchUnavailable", "no revenge for that game");
            JObject group = CurrentGroupOf(me);
            JToken member = group == null ? null : group["members"].First(m => (long)m["teamId"] == me);
            if (member == null || RevengesLeft(member) <= 0) throw new ApiError(1093, "MaxRevengeGames", "no revenge games left today");
            JObject r = (JObject)StartGame(user, new JObject { { "opponentId", lost["homeTeamId"] }, { "arcadeBatters", args["arcadeBatters"] } });
            user["game"]["interactiveState"]["rematchId"] = id;
            r["game"]["interactiveState"]["rematchId"] = id;
            lost["rematched"] = false;
            member["revengesUsed"] = (int)Settings["revengeDailyAllowance"] - RevengesLeft(member) + 1;
            member["revengeDay"] = DateTime.UtcNow.ToString("yyyy-MM-dd");
            return r;
        }
    }
}
