// Stand-in for the game server's games: opponents, the pre-game choices, and games simulated plainly from the two lineups.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Api
    {
        // Computer teams (built from the seed's "opponents" with rosters like a new team's), kept like users.
        readonly List<JObject> opponents = new List<JObject>();

        partial void GameMethods()
        {
            foreach (JObject o in seed["opponents"] ?? new JArray()) opponents.Add(ComputerTeam(o));
            withSession["findOpponent"] = (u, a) => OpponentResult(PickOpponent(u, null));
            withSession["findOpponents"] = (u, a) => new JObject { { "opponents", Opponents(u) }, { "newOpponentsPrice", defs["gameRewards"]["newOpponentsPrice"] } };
            withSession["findAnotherOpponent"] = FindAnotherOpponent;
            withSession["purchaseNewOpponents"] = PurchaseNewOpponents;
            withSession["getTeamInfo"] = GetTeamInfo;
            withSession["selectPitcherSlot"] = SelectPitcherSlot;
            withSession["purchasePitcherSlot"] = PurchasePitcherSlot;
            withSession["purchasePitcherEnergy"] = PurchasePitcherEnergy;
            withSession["purchaseTeamBattingBoostUsingCurrency"] = (u, a) => TeamBoost(u, "teamBattingBoost", "isBattingBoosted", null);
            withSession["purchaseTeamBattingBoostUsingToken"] = (u, a) => TeamBoost(u, "teamBattingBoost", "isBattingBoosted", "teamBattingBoostBalance");
            withSession["purchaseTeamPitchingBoostUsingCurrency"] = (u, a) => TeamBoost(u, "teamPitchingBoost", "isPitchingBoosted", null);
            withSession["purchaseTeamPitchingBoostUsingToken"] = (u, a) => TeamBoost(u, "teamPitchingBoost", "isPitchingBoosted", "teamPitchingBoostBalance");
            withSession["purchaseQuickGameUnlock"] = PurchaseQuickGameUnlock;
            withSession["startGame"] = StartGame;
            withSession["resumeGame"] = (u, a) => StartGameResult(u, ActiveGame(u, a));
            withSession["abandonGame"] = AbandonGame;
            withSession["prepareGameSim"] = PrepareGameSim;
            withSession["resolveGameSim"] = ResolveGameSim;
            withSession["quickGameSim"] = QuickGameSim;
            withSession["prepareArcadePitch"] = (u, a) => PrepareArcadePitch(u, ActiveGame(u, a));
            withSession["resolveArcadePitch"] = ResolveArcadePitch;
            withSession["purchasePlayerBattingBoost"] = PurchasePlayerBattingBoost;
            withSession["pinchHit"] = (u, a) => Substitute(u, a, (long)a["outgoingPlayerId"], (long)a["incomingPlayerId"], false);
            withSession["pinchHitAndControl"] = (u, a) => Substitute(u, a, (long)a["outgoingPlayerId"], (long)a["incomingPlayerId"], true);
            withSession["relievePitcher"] = (u, a) => Substitute(u, a, (long)UserTeam(u, ActiveGame(u, a))["pitcher"]["playerId"], (long)a["relieverId"], false);
            withSession["relieveFriendPitcher"] = (u, a) => Substitute(u, a, (long)UserTeam(u, ActiveGame(u, a))["pitcher"]["playerId"], (long)a["relieverId"], false);
            withSession["purchaseEnergizePitcherUsingCurrency"] = (u, a) => EnergizePitcher(u, a, null);
            withSession["purchaseEnergizePitcherUsingToken"] = (u, a) => EnergizePitcher(u, a, "energizePitcherBalance");
            withSession["purchaseBatterInterventionUsingCurrency"] = (u, a) => BatterIntervention(u, a, null);
            withSession["purchaseBatterInterventionUsingToken"] = (u, a) => BatterIntervention(u, a, "batterInterventionBalance");
        }

        // A computer team: the seed's name and level over the registration roster, attributes grown with the level.
        JObject ComputerTeam(JObject def)
        {
            long teamId = (long)def["teamId"];
            JArray slots;
            JObject roster = TemplateRoster(teamId, out slots);
            List<JToken> players = roster["players"].ToList();
            List<string> lastNames = players.Select(p => (string)p["lastName"]).OrderBy(n => random.Next()).ToList();
            double grow = 1 + 0.15 * ((int)def["level"] - 1);
            for (int i = 0; i < players.Count; i++)
            {
                players[i]["lastName"] = lastNames[i];
                foreach (string a in new[] { "battingVision", "battingPower", "battingLuck", "pitchingFocus", "pitchingSpeed", "pitchingMojo" })
                    players[i][a] = (int)Math.Round((int)players[i][a] * grow * (0.9 + 0.2 * random.NextDouble()));
            }
            JObject team = (JObject)def.DeepClone();
            team["levelFraction"] = 0.0;
            team["stats"] = new JObject { { "wins", random.Next(5, 40) }, { "losses", random.Next(5, 40) }, { "gamesPlayed", 0 }, { "hits", 0 }, { "homeruns", 0 }, { "runs", 0 } };
            team["stats"]["gamesPlayed"] = (int)team["stats"]["wins"] + (int)team["stats"]["losses"];
            team["isBattingBoosted"] = false;
            team["isPitchingBoosted"] = false;
            JObject npc = new JObject { { "team", team }, { "roster", roster }, { "pitcherSlots", slots } };
            UpdateAbilities(npc);
            return npc;
        }

        JObject FindTeam(long teamId)
        {
            return users.Concat(opponents).Concat(leagueTeams).FirstOrDefault(t => (long)t["team"]["teamId"] == teamId);
        }

        // An opponent near the user's level, other than the ones to leave out.
        JObject PickOpponent(JObject user, ICollection<JObject> except)
        {
            int level = (int)user["team"]["level"];
            List<JObject> near = opponents.Where(o => except == null || !except.Contains(o)).ToList();
            if (near.Any(o => Math.Abs((int)o["team"]["level"] - level) <= 2)) near = near.Where(o => Math.Abs((int)o["team"]["level"] - level) <= 2).ToList();
            return near[random.Next(near.Count)];
        }

        JArray Opponents(JObject user)
        {
            var picked = new List<JObject>();
            for (int i = 0; i < 3; i++) picked.Add(PickOpponent(user, picked));
            return new JArray(picked.Select(OpponentResult));
        }

        static JObject OpponentResult(JObject team)
        {
            JObject r = BaseTeam((JObject)team["team"]);
            r["leagueGroupPosition"] = null;
            r["standingsBonus"] = 0;
            r["stats"] = team["team"]["stats"].DeepClone();
            return r;
        }

        // The BaseTeamResult fields of a team object.
        static JObject BaseTeam(JObject team)
        {
            JObject r = new JObject();
            foreach (string key in new[] { "teamId", "name", "location", "logoSku", "level", "rating", "battingAbility", "benchAbility", "pitchingAbility" })
                r[key] = team[key];
            return r;
        }

        JToken FindAnotherOpponent(JObject user, JObject args)
        {
            Charge(user, (int)defs["gameRewards"]["newOpponentsPrice"], 1);
            return new JObject { { "opponent", OpponentResult(PickOpponent(user, null)) }, { "balance", user["balance"].DeepClone() } };
        }

        JToken PurchaseNewOpponents(JObject user, JObject args)
        {
            Charge(user, (int)defs["gameRewards"]["newOpponentsPrice"], 1);
            return new JObject { { "opponents", Opponents(user) }, { "newOpponentsPrice", defs["gameRewards"]["newOpponentsPrice"] }, { "balance", user["balance"].DeepClone() } };
        }

        JToken GetTeamInfo(JObject user, JObject args)
        {
            JObject team = FindTeam((long)args["teamId"]);
            if (team == null) throw new ApiError(1016, "InvalidOpponent", "unknown team");
            return new JObject
            {
                { "team", team["team"].DeepClone() }, { "lineup", Lineup(team) }, { "isNpcTeam", opponents.Contains(team) },
                { "stats", team["team"]["stats"].DeepClone() }, { "leagueMember", null }
            };
        }

        // The team's players and lineups, its relievers those of the slot its starter pitches from.
        static JObject Lineup(JObject team)
        {
            JObject roster = (JObject)team["roster"];
            JToken slot = StarterSlot(team);
            return new JObject
            {
                { "players", roster["players"].DeepClone() }, { "battingLineup", roster["battingLineup"].DeepClone() },
                { "fieldingLineup", roster["fieldingLineup"].DeepClone() }, { "bench", roster["bench"].DeepClone() },
                { "relievers", slot == null ? new JArray() : slot["relieverIds"].DeepClone() }
            };
        }

        static JToken StarterSlot(JObject team)
        {
            long starter = (long)team["roster"]["fieldingLineup"][0];
            return team["pitcherSlots"].FirstOrDefault(s => s["starterId"].Type != JTokenType.Null && (long)s["starterId"] == starter);
        }

        // The slot's starter takes the mound, batting where the previous starter batted.
        JToken SelectPitcherSlot(JObject user, JObject args)
        {
            JToken slot = user["pitcherSlots"].FirstOrDefault(s => (int)s["slotId"] == (int)args["slotId"]);
            if (slot == null || slot["starterId"].Type == JTokenType.Null) throw new ApiError(1043, "InvalidPitcherSlot", "no starter in that slot");
            JObject roster = (JObject)user["roster"];
            long previous = (long)roster["fieldingLineup"][0], starter = (long)slot["starterId"];
            foreach (string list in new[] { "battingLineup", "fieldingLineup", "bench" })
            {
                JArray ids = (JArray)roster[list];
                for (int i = 0; i < ids.Count; i++)
                    if ((long)ids[i] == starter) ids[i] = previous;
                    else if ((long)ids[i] == previous) ids[i] = starter;
            }
            UpdateAbilities(user);
            return new JObject { { "battingLineup", roster["battingLineup"].DeepClone() }, { "fieldingLineup", roster["fieldingLineup"].DeepClone() }, { "team", user["team"].DeepClone() } };
        }

        // A new rotation slot; its starter is the first pitcher not already starting from a slot.
        JToken PurchasePitcherSlot(JObject user, JObject args)
        {
            string sku = Text(args, "sku");
            JToken def = defs["pitcherSlotDefs"].FirstOrDefault(d => (string)d["sku"] == sku);
            if (def == null) throw new ApiError(1042, "InvalidPitcherSlotDefSku", "unknown slot " + sku);
            if (user["pitcherSlots"].Any(s => (string)s["sku"] == sku)) throw new ApiError(1049, "PitcherSlotAlreadyOwned", "slot already owned");
            Charge(user, (int)def["price"], (int)def["currency"]);
            HashSet<long> starters = new HashSet<long>(user["pitcherSlots"].Where(s => s["starterId"].Type != JTokenType.Null).Select(s => (long)s["starterId"]));
            JToken starter = user["roster"]["players"].FirstOrDefault(p => (int)p["role"] == 1 && !starters.Contains((long)p["id"]));
            JObject slot = new JObject
            {
                { "slotId", user["pitcherSlots"].Max(s => (int)s["slotId"]) + 1 }, { "sku", sku }, { "starterId", starter == null ? null : starter["id"] },
                { "relieverIds", new JArray() }, { "energyLastValue", defs["pitcherSlotSettings"]["cap"] }, { "energyRegenStartDelta", 0 }
            };
            ((JArray)user["pitcherSlots"]).Add(slot);
            return new JObject { { "slot", slot.DeepClone() }, { "starter", starter == null ? null : starter.DeepClone() }, { "balance", user["balance"].DeepClone() } };
        }

        JToken PurchasePitcherEnergy(JObject user, JObject args)
        {
            JToken slot = user["pitcherSlots"].FirstOrDefault(s => (int)s["slotId"] == (int)args["slotId"]);
            JToken def = defs["pitchEnergyDefs"].FirstOrDefault(d => (string)d["sku"] == Text(args, "sku"));
            if (slot == null) throw new ApiError(1043, "InvalidPitcherSlot", "unknown slot");
            if (def == null) throw new ApiError(1048, "InvalidPitcherEnergyDefSku", "unknown energy " + Text(args, "sku"));
            Charge(user, (int)def["price"], (int)def["currency"]);
            slot["energyLastValue"] = Math.Min((int)defs["pitcherSlotSettings"]["cap"], (int)slot["energyLastValue"] + (int)def["quantity"]);
            slot["energyRegenStartDelta"] = 0;
            return new JObject { { "slot", slot.DeepClone() }, { "balance", user["balance"].DeepClone() } };
        }

        // A team boost for the next game, paid with a token where one is named, else with the boost's price.
        JToken TeamBoost(JObject user, string boostDef, string flag, string token)
        {
            if ((bool)user["team"][flag]) throw new ApiError(flag == "isBattingBoosted" ? 1069 : 1070, "TeamAlreadyBoosted", "team already boosted");
            JObject balance = (JObject)user["balance"];
            if (token == null) Charge(user, (int)defs[boostDef]["price"], (int)defs[boostDef]["currency"]);
            else if ((int?)balance[token] > 0) balance[token] = (int)balance[token] - 1;
            else throw new ApiError(flag == "isBattingBoosted" ? 1064 : 1065, "TeamBoostInsufficientFunds", "no boost token");
            user["team"][flag] = true;
            return new JObject { { "team", user["team"].DeepClone() }, { "buffs", new JArray() }, { "balance", balance.DeepClone() } };
        }

        JToken PurchaseQuickGameUnlock(JObject user, JObject args)
        {
            if ((bool)user["user"]["isQuickGameUnlocked"]) throw new ApiError(1239, "AlreadyUnlockedQuickGame", "quick game already unlocked");
            Charge(user, (int)defs["quickGameUnlock"]["price"], (int)defs["quickGameUnlock"]["currency"]);
            user["user"]["isQuickGameUnlocked"] = true;
            return new JObject { { "user", UserResult(user) }, { "balance", user["balance"].DeepClone() } };
        }

        // The user's team at home against the opponent; the starter's slot spends a start.
        JToken StartGame(JObject user, JObject args)
        {
            if (user["game"] is JObject) throw new ApiError(1103, "GameInProgress", "a game is in progress");
            JObject opponent = FindTeam((long)args["opponentId"]);
            if (opponent == null || opponent == user) throw new ApiError(1016, "InvalidOpponent", "unknown opponent");
            JToken slot = StarterSlot(user);
            if (slot == null) throw new ApiError(1046, "InvalidPitcherSlotPlayer", "the starting pitcher has no slot");
            int energy = (int?)args["currentEnergy"] ?? (int)slot["energyLastValue"];
            if (energy < 1) throw new ApiError(1047, "PitcherSlotInsufficientEnergy", "the starter needs rest");
            slot["energyLastValue"] = energy - 1;
            slot["energyRegenStartDelta"] = 0;
            slot["startTime"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            return StartGameResult(user, NewGame(user, opponent, args["arcadeBatters"] as JArray));
        }

        // A game of the user's team at home against the opponent, the user's game from now on.
        JObject NewGame(JObject user, JObject opponent, JArray arcadeBatters)
        {
            JObject home = GameTeam(user, arcadeBatters);
            JObject away = GameTeam(opponent, null);
            int rating = (int)user["team"]["rating"], other = (int)opponent["team"]["rating"];
            JObject game = new JObject
            {
                { "interactiveState", new JObject {
                    { "id", Guid.NewGuid().ToString("N") }, { "sessionId", Guid.NewGuid().ToString("N") }, { "rematchId", null }, { "gameType", 1 },
                    { "opponentDifficulty", other < rating * 0.9 ? 1 : other > rating * 1.1 ? 3 : 2 }, { "winStreakCount", null },
                    { "homerunMeterPoints", 0 }, { "allowArcadeControlNextBatter", false }, { "bonusBasicCurrenct", 0 }, { "friendlyGameState", null } } },
                { "state", 1 },
                { "inning", null },
                { "homeTeam", home },
                { "awayTeam", away }
            };
            away["inningRuns"] = new JArray(0);
            game["inning"] = NewInning(1, 1, away);
            user["game"] = game;
            user["gameOpponent"] = opponent["team"]["teamId"];
            user["team"]["isBattingBoosted"] = false;
            user["team"]["isPitchingBoosted"] = false;
            return game;
        }

        JObject ActiveGame(JObject user, JObject args)
        {
            JObject game = user["game"] as JObject;
            if (game == null || (string)game["interactiveState"]["id"] != Text(args, "gameId")) throw new ApiError(1020, "InvalidGame", "no such game");
            return game;
        }

        JObject StartGameResult(JObject user, JObject game)
        {
            return new JObject
            {
                { "game", game.DeepClone() }, { "pitcherSlotResult", StarterSlot(user).DeepClone() },
                { "homeTeamStats", FindTeam((long)game["homeTeam"]["teamId"])["team"]["stats"].DeepClone() },
                { "awayTeamStats", FindTeam((long)game["awayTeam"]["teamId"])["team"]["stats"].DeepClone() },
                { "numberOfFriends", 0 }, { "relieverFriends", new JArray() }, { "friendRelieversRefreshOnDelta", 0 }, { "friend", FriendOfGame(user, game) }, { "pendingFriendlyGames", PendingFriendlyGames(user) }
            };
        }

        // A team as it plays a game: its players with their game counts, lineups, and its starter fresh on the mound.
        static JObject GameTeam(JObject team, JArray arcadeBatters)
        {
            JObject t = BaseTeam((JObject)team["team"]);
            t["id"] = team["team"]["teamId"];
            JArray players = new JArray();
            foreach (JObject p in team["roster"]["players"])
            {
                JObject g = (JObject)p.DeepClone();
                g["careerHits"] = (int?)p["battingStats"]["hits"] ?? 0;
                g["careerAtBats"] = (int?)p["battingStats"]["atBats"] ?? 0;
                g["gameHits"] = 0;
                g["gameAtBats"] = 0;
                g["battingStats"] = new JObject { { "playerId", p["id"] }, { "atBats", 0 }, { "runs", 0 }, { "hits", 0 }, { "runsBattedIn", 0 }, { "strikeOuts", 0 }, { "walks", 0 } };
                g["buffs"] = new JArray();
                g["pitchingStats"] = new JObject { { "outs", 0 }, { "hits", 0 }, { "runs", 0 }, { "earnedRuns", 0 }, { "walks", 0 }, { "strikeOuts", 0 }, { "homeRuns", 0 } };
                players.Add(g);
            }
            JObject lineup = Lineup(team);
            t["players"] = players;
            foreach (string list in new[] { "battingLineup", "fieldingLineup", "bench", "relievers" }) t[list] = lineup[list];
            t["arcadeBatters"] = arcadeBatters ?? new JArray();
            foreach (string count in new[] { "atBatCount", "hitCount", "errorCount", "homerunCount", "ratingChange" }) t[count] = 0;
            t["inningRuns"] = new JArray();
            t["infieldDepth"] = 1;
            t["isBattingBoosted"] = team["team"]["isBattingBoosted"];
            t["isPitchingBoosted"] = team["team"]["isPitchingBoosted"];
            t["friendRelievers"] = new JArray();
            t["pitcher"] = Pitcher(players.First(p => (long)p["id"] == (long)t["fieldingLineup"][0]));
            return t;
        }

        static JObject Pitcher(JToken player)
        {
            return new JObject { { "playerId", player["id"] }, { "specialization", player["specialization"] }, { "pitchesThrown", 0 }, { "fatigue", 1.0 }, { "energizeValue", 0.0 } };
        }

        static JObject NewInning(int number, int frame, JObject batting)
        {
            return new JObject
            {
                { "frame", frame }, { "number", number }, { "atBatCount", 0 }, { "outCount", 0 }, { "onFirst", null }, { "onSecond", null }, { "onThird", null },
                { "batter", Batter(CurrentBatter(batting)) }
            };
        }

        static JObject Batter(long playerId)
        {
            return new JObject { { "playerId", playerId }, { "ballCount", 0 }, { "strikeCount", 0 }, { "pitchCount", 0 } };
        }

        static long CurrentBatter(JObject team)
        {
            return (long)team["battingLineup"][(int)team["atBatCount"] % 9];
        }

        static JObject Batting(JObject game) { return (JObject)game[(int)game["inning"]["frame"] == 1 ? "awayTeam" : "homeTeam"]; }
        static JObject Fielding(JObject game) { return (JObject)game[(int)game["inning"]["frame"] == 1 ? "homeTeam" : "awayTeam"]; }

        // Before a play the user's active batter comes up to bat on the client, not in the simulation.
        static bool ArcadeBatterUp(JObject game, long userTeamId)
        {
            JObject batting = Batting(game);
            if ((long)batting["teamId"] != userTeamId) return false;
            return (bool)game["interactiveState"]["allowArcadeControlNextBatter"] || batting["arcadeBatters"].Any(i => (long)i == CurrentBatter(batting));
        }

        // A batch of plays from the committed game: to the end of the half inning, the game, or before the user's active batter.
        JToken PrepareGameSim(JObject user, JObject args)
        {
            JObject game = (JObject)ActiveGame(user, args).DeepClone();
            JArray plays = new JArray(), states = new JArray();
            long userTeamId = (long)user["team"]["teamId"];
            while ((int)game["state"] == 1 && !ArcadeBatterUp(game, userTeamId) && !HandOffDue(game))
            {
                JObject play = Play(game);
                plays.Add(play);
                states.Add(game.DeepClone());
                if ((int)play["outCount"] == 3) break;
            }
            user["gameBatch"] = states;
            return new JObject { { "plays", plays } };
        }

        // Keeps the first plays of the batch the client showed and drops the rest; a finished game is settled.
        JToken ResolveGameSim(JObject user, JObject args)
        {
            ActiveGame(user, args);
            JArray states = user["gameBatch"] as JArray ?? new JArray();
            int shown = Math.Min((int?)args["numberOfPlays"] ?? 0, states.Count);
            if (shown > 0) user["game"] = states[shown - 1];
            user["gameBatch"] = null;
            return Resolved(user);
        }

        // The rest of the game simulated at once, active batters and all.
        JToken QuickGameSim(JObject user, JObject args)
        {
            JObject game = ActiveGame(user, args);
            while ((int)game["state"] == 1 && !HandOffDue(game)) Play(game);
            return Resolved(user);
        }

        JObject Resolved(JObject user)
        {
            JObject game = (JObject)user["game"];
            JObject result = new JObject { { "game", game.DeepClone() }, { "gameSummary", null } };
            if ((int)game["state"] == 2) result["gameSummary"] = Conclude(user, game, true);
            else if (HandOffDue(game)) HandOff(user, game);
            return result;
        }

        // Leaving a game loses it.
        JToken AbandonGame(JObject user, JObject args)
        {
            JObject game = ActiveGame(user, args);
            Conclude(user, game, false);
            return new JObject
            {
                { "playerStreaks", GetPlayerStreakStatus(user, args)["playerStreaks"] }, { "leagueGroupMember", null }, { "team", user["team"].DeepClone() },
                { "pitcherSlots", user["pitcherSlots"].DeepClone() }, { "pendingFriendlyGames", PendingFriendlyGames(user) }
            };
        }

        static JObject UserTeam(JObject user, JObject game)
        {
            return (JObject)((long)game["homeTeam"]["teamId"] == (long)user["team"]["teamId"] ? game["homeTeam"] : game["awayTeam"]);
        }

        // The pitch the user's batter faces and its outcome for each way the client may judge the swing, with and
        // without the steals offered: each played out on a copy of the game, kept until the client says which it was.
        JObject PrepareArcadePitch(JObject user, JObject game)
        {
            JObject inning = (JObject)game["inning"], batting = Batting(game), fielding = Fielding(game);
            JObject batter = Player(batting, CurrentBatter(batting)), pitcher = Player(fielding, (long)fielding["pitcher"]["playerId"]);
            bool boosted = (bool?)batter["isBattingBoosted"] == true;
            double? steal2b = inning["onFirst"].Type != JTokenType.Null && inning["onSecond"].Type == JTokenType.Null ? 0.4 + 0.4 * random.NextDouble() : (double?)null;
            double? steal3b = inning["onSecond"].Type != JTokenType.Null && inning["onThird"].Type == JTokenType.Null ? 0.3 + 0.4 * random.NextDouble() : (double?)null;
            int speed = 70 + (int)pitcher["pitchingSpeed"] / 4 + random.Next(0, 10);
            JObject result = new JObject
            {
                { "pitch", new JObject { { "pitchType", random.Next(1, 7) }, { "speed", speed }, { "trajectorySpeed", speed } } },
                { "battingParameters", new JObject() }, { "chanceToStealSecond", steal2b }, { "chanceToStealThird", steal3b }
            };
            // Bad contact fouls off or grounds out, normal contact is drawn like a simulated ball in play, good contact
            // goes far; the home-run meter's big hit leaves the park. A ball not swung at is a ball or a strike.
            var classes = new Dictionary<string, int>
            {
                { "normalContact", InPlay(batter, pitcher, boosted ? 1.5 : 1.0) }, { "badContact", random.NextDouble() < 0.5 ? 3 : 4 },
                { "goodContact", InPlay(batter, pitcher, boosted ? 3.0 : 2.0) }, { "bigHit", 9 }, { "badBigHit", random.NextDouble() < 0.6 ? 4 : 7 },
                { "miss", 2 }, { "take", random.NextDouble() < 0.5 ? 1 : 2 }
            };
            JObject futures = new JObject();
            foreach (KeyValuePair<string, int> c in classes)
                foreach (string variant in new[] { "", "Steal2b", "Steal3b", "StealBoth" })
                {
                    bool go2b = variant == "Steal2b" || variant == "StealBoth", go3b = variant == "Steal3b" || variant == "StealBoth";
                    if ((go2b && steal2b == null) || (go3b && steal3b == null)) { result[c.Key + variant] = null; continue; }
                    JObject steals = new JObject();
                    if (go2b) steals["2b"] = random.NextDouble() < steal2b;
                    if (go3b) steals["3b"] = random.NextDouble() < steal3b;
                    JObject future = (JObject)game.DeepClone();
                    JObject play = Pitch(future, c.Value, steals);
                    string id = Guid.NewGuid().ToString("N");
                    result[c.Key + variant] = OutcomeResult(id, c.Value, play, inning, steals);
                    futures[id] = new JObject { { "game", future }, { "play", play } };
                }
            user["arcadePitch"] = futures;
            return result;
        }

        // A ball in play drawn from the batter against the pitcher, the batter's edge multiplied by the contact's quality.
        int InPlay(JObject batter, JObject pitcher, double quality)
        {
            double bat = ((int)batter["battingVision"] + (int)batter["battingPower"] + (int)batter["battingLuck"]) / 3.0;
            double pitch = ((int)pitcher["pitchingFocus"] + (int)pitcher["pitchingSpeed"] + (int)pitcher["pitchingMojo"]) / 3.0;
            double edge = Math.Max(0.5, Math.Min(2.0, (bat + 10) / (pitch + 10))) * quality;
            int[] outcomes = { 4, 6, 7, 8, 9 };
            double[] weights = { 60 / edge, 25 * edge, 8 * edge, 1.5 * edge, 4 * edge * edge };
            return Draw(outcomes, weights);
        }

        // The outcome as the client reads it: the pitch, its result and where the batter and each runner ended up.
        static JObject OutcomeResult(string id, int pitchOutcome, JObject play, JObject inning, JObject steals)
        {
            HashSet<long> scored = new HashSet<long>(play["runnersScoring"].Select(i => (long)i));
            Func<long, int> where = id2 =>
            {
                if (scored.Contains(id2)) return 5;
                string[] bases = { "playerOnFirst", "playerOnSecond", "playerOnThird" };
                for (int b = 0; b < 3; b++) if (play[bases[b]].Type != JTokenType.Null && (long)play[bases[b]]["playerId"] == id2) return b + 2;
                return 6;
            };
            Func<string, int> runner = key => inning[key].Type == JTokenType.Null ? 0 : where((long)inning[key]["playerId"]);
            long batter = (long)play["batter"];
            return new JObject
            {
                { "id", id }, { "pitchOutcome", pitchOutcome }, { "displayPitchOutcome", play["displayPitchOutcome"] },
                { "successStealing2b", (bool?)steals["2b"] == true }, { "successStealing3b", (bool?)steals["3b"] == true },
                { "batter", (bool)play["endsPlateAppearance"] ? where(batter) : 1 }, { "runner1", runner("onFirst") }, { "runner2", runner("onSecond") },
                { "runner3", runner("onThird") }, { "skillBattingProcs", null }, { "skillFieldingProcs", null }, { "numRuns", scored.Count }
            };
        }

        // The outcome the client chose becomes the game; the home-run meter empties when it was used.
        JToken ResolveArcadePitch(JObject user, JObject args)
        {
            ActiveGame(user, args);
            JObject future = (JObject)(user["arcadePitch"] as JObject)?[Text(args, "pitchOutcomeId")];
            if (future == null) throw new ApiError(1028, "InvalidPitch", "no such pitch outcome");
            user["game"] = future["game"];
            if ((bool?)args["useHomerunMeter"] == true) user["game"]["interactiveState"]["homerunMeterPoints"] = 0;
            user["arcadePitch"] = null;
            JObject play = (JObject)future["play"];
            JObject result = Resolved(user);
            result["endsAtBat"] = play["endsPlateAppearance"];
            result["strikes"] = play["strikeCount"];
            result["balls"] = play["ballCount"];
            result["playSummary"] = play;
            return result;
        }

        // A boost for the batter at the plate, paid with a token or credits; the pitch is prepared again for him.
        JToken PurchasePlayerBattingBoost(JObject user, JObject args)
        {
            JObject game = ActiveGame(user, args);
            JObject balance = (JObject)user["balance"];
            if ((int?)args["currencyType"] == 6 && (int?)balance["playerBattingBoostBalance"] > 0) balance["playerBattingBoostBalance"] = (int)balance["playerBattingBoostBalance"] - 1;
            else Charge(user, (int)defs["playerBattingBoost"]["price"], (int)defs["playerBattingBoost"]["currency"]);
            JObject batting = Batting(game);
            Player(batting, CurrentBatter(batting))["isBattingBoosted"] = true;
            return new JObject { { "balance", balance.DeepClone() }, { "arcadePitch", PrepareArcadePitch(user, game) } };
        }

        // A substitution on the user's team: the incoming player takes the outgoing one's place in the lineups and at
        // the plate (a pitcher comes in fresh); with control bought, the pinch hitter bats under the user's control.
        JToken Substitute(JObject user, JObject args, long outgoing, long incoming, bool control)
        {
            JObject game = ActiveGame(user, args), team = UserTeam(user, game);
            if (!team["players"].Any(p => (long)p["id"] == incoming) || team["battingLineup"].Concat(team["fieldingLineup"]).Any(i => (long)i == incoming))
                throw new ApiError(1035, "InvalidIncomingSub", "the incoming player can't come in");
            if (!team["battingLineup"].Concat(team["fieldingLineup"]).Any(i => (long)i == outgoing)) throw new ApiError(1034, "InvalidOutgoingSub", "the outgoing player isn't playing");
            if (control) Charge(user, (int)defs["settings"]["playerSubstitutionCost"], (int?)args["currencyType"] ?? 2);
            foreach (string list in new[] { "battingLineup", "fieldingLineup" })
            {
                JArray ids = (JArray)team[list];
                for (int i = 0; i < ids.Count; i++) if ((long)ids[i] == outgoing) ids[i] = incoming;
            }
            foreach (string list in new[] { "bench", "relievers" })
            {
                JArray ids = (JArray)team[list];
                foreach (JToken i in ids.Where(i => (long)i == incoming).ToList()) i.Remove();
            }
            if ((long)team["pitcher"]["playerId"] == outgoing) team["pitcher"] = Pitcher(Player(team, incoming));
            if ((long)game["inning"]["batter"]["playerId"] == outgoing) game["inning"]["batter"]["playerId"] = incoming;
            if (control) game["interactiveState"]["allowArcadeControlNextBatter"] = true;
            return new JObject { { "game", game.DeepClone() }, { "outgoingPlayerId", outgoing }, { "incomingPlayerId", incoming }, { "balance", user["balance"].DeepClone() } };
        }

        // Energizing restores the user's pitcher part of the way back to fresh.
        JToken EnergizePitcher(JObject user, JObject args, string token)
        {
            JObject pitcher = (JObject)UserTeam(user, ActiveGame(user, args))["pitcher"];
            if ((double)pitcher["fatigue"] >= 1.0) throw new ApiError(1079, "EnergizePitcherNotAllowed", "the pitcher is fresh");
            PayOrToken(user, token, (int)defs["settings"]["energizePitcherCost"], 1078, "EnergizePitcherInsufficientFunds");
            pitcher["fatigue"] = Math.Min(1.0, (double)pitcher["fatigue"] + 0.5);
            pitcher["energizeValue"] = (double)pitcher["energizeValue"] + 0.5;
            pitcher["pitchesThrown"] = (int)Math.Round((1.0 - (double)pitcher["fatigue"]) * 80);
            return new JObject { { "balance", user["balance"].DeepClone() }, { "pitcherFatigue", pitcher["fatigue"] } };
        }

        // Taking over the next batter: he bats under the user's control.
        JToken BatterIntervention(JObject user, JObject args, string token)
        {
            JObject game = ActiveGame(user, args);
            if ((bool)game["interactiveState"]["allowArcadeControlNextBatter"]) throw new ApiError(1037, "BatterControlAlreadyAllowed", "already in control");
            PayOrToken(user, token, (int)defs["settings"]["batterInterventionCost"], 1066, "BatterInterventionInsufficientFunds");
            game["interactiveState"]["allowArcadeControlNextBatter"] = true;
            return new JObject { { "balance", user["balance"].DeepClone() } };
        }

        // One of the balance's tokens where one is named, else the price in credits.
        static void PayOrToken(JObject user, string token, int price, int code, string type)
        {
            JObject balance = (JObject)user["balance"];
            if (token == null) Charge(user, price, 2);
            else if ((int?)balance[token] > 0) balance[token] = (int)balance[token] - 1;
            else throw new ApiError(code, type, "no token left");
        }

        // One simulated plate appearance: an outcome drawn from the batter against the pitcher, over a few pitches.
        JObject Play(JObject game)
        {
            JObject batting = Batting(game), fielding = Fielding(game);
            JObject batter = Player(batting, CurrentBatter(batting)), pitcher = Player(fielding, (long)fielding["pitcher"]["playerId"]);
            int outcome = Outcome(batter, pitcher, (double)fielding["pitcher"]["fatigue"]);
            int pitches = random.Next(1, 8);
            JObject count = (JObject)game["inning"]["batter"];
            count["strikeCount"] = outcome == 13 ? 2 : Math.Min(2, random.Next(0, pitches));
            count["ballCount"] = outcome == 12 ? 3 : Math.Min(3, pitches - 1 - Math.Min((int)count["strikeCount"], pitches - 1));
            count["pitchCount"] = pitches - 1;
            JObject mound = (JObject)fielding["pitcher"];
            mound["pitchesThrown"] = (int)mound["pitchesThrown"] + pitches - 1;
            return Pitch(game, outcome, null);
        }

        static JObject Player(JObject team, long id) { return (JObject)team["players"].First(p => (long)p["id"] == id); }

        // One pitch: the runners who try steal first, then the pitch's outcome for the batter (a ball or strike that
        // may end the count, or the ball in play); the count, bases, runs, outs and the game's state kept as the client
        // keeps them. The steals are {"2b": made, "3b": made} for the runners who go. Answers the play's summary.
        JObject Pitch(JObject game, int outcome, JObject steals)
        {
            JObject inning = (JObject)game["inning"], batting = Batting(game), fielding = Fielding(game), count = (JObject)inning["batter"];
            JObject pitcher = (JObject)fielding["pitcher"];
            long batterId = CurrentBatter(batting);
            JObject batter = Player(batting, batterId), pitcherPlayer = Player(fielding, (long)pitcher["playerId"]);
            pitcher["pitchesThrown"] = (int)pitcher["pitchesThrown"] + 1;
            pitcher["fatigue"] = Math.Max(0.0, 1.0 - (int)pitcher["pitchesThrown"] / (60.0 + (int)pitcherPlayer["pitchingFocus"]));
            count["pitchCount"] = (int)count["pitchCount"] + 1;

            JToken[] bases = { inning["onFirst"], inning["onSecond"], inning["onThird"] };
            for (int b = 0; b < 3; b++) if (bases[b].Type == JTokenType.Null) bases[b] = null;
            int outs = (int)inning["outCount"], before = outs;
            List<long> scoring = new List<long>(), stolen = new List<long>(), caught = new List<long>();
            foreach (int b in new[] { 1, 0 })
            {
                JToken made = steals?[b == 1 ? "3b" : "2b"];
                if (made == null || bases[b] == null) continue;
                long runner = (long)bases[b]["playerId"];
                if ((bool)made) { bases[b + 1] = bases[b]; stolen.Add(runner); }
                else { caught.Add(runner); outs++; }
                bases[b] = null;
            }

            bool ends = false;
            if (outs >= 3) outcome = 0;
            else if (outcome == 1) outcome = (int)count["ballCount"] == 3 ? 12 : 1;
            else if (outcome == 2) outcome = (int)count["strikeCount"] == 2 ? 13 : 2;
            if (outcome == 1) count["ballCount"] = (int)count["ballCount"] + 1;
            else if (outcome == 2 || (outcome == 3 && (int)count["strikeCount"] < 2)) count["strikeCount"] = (int)count["strikeCount"] + 1;
            else if (outcome == 12)
            {
                // A walk forces runners only as far as the bases behind them are taken.
                count["ballCount"] = 4;
                JToken moving = Runner(batterId, pitcher);
                for (int b = 0; b < 3 && moving != null; b++)
                {
                    JToken held = bases[b];
                    bases[b] = moving;
                    moving = held;
                }
                if (moving != null) scoring.Add((long)moving["playerId"]);
                ends = true;
            }
            else if (outcome == 13) { count["strikeCount"] = 3; outs++; ends = true; }
            else if (outcome == 4)
            {
                outs++;
                ends = true;
                if (bases[0] != null && outs < 3 && random.NextDouble() < 0.3)
                {
                    outcome = 5;
                    caught.Add((long)bases[0]["playerId"]);
                    bases[0] = null;
                    outs++;
                }
                else if (outs < 3 && bases[2] != null && random.NextDouble() < 0.4)
                {
                    outcome = 10;
                    scoring.Add((long)bases[2]["playerId"]);
                    bases[2] = null;
                }
            }
            else if (outcome >= 6 && outcome <= 9)
            {
                int reach = outcome - 5;
                for (int b = 2; b >= 0; b--)
                {
                    if (bases[b] == null) continue;
                    if (b + reach >= 3) scoring.Add((long)bases[b]["playerId"]);
                    else bases[b + reach] = bases[b];
                    bases[b] = null;
                }
                if (reach == 4) scoring.Add(batterId);
                else bases[reach - 1] = Runner(batterId, pitcher);
                ends = true;
            }
            outs = Math.Min(3, outs);

            bool hit = outcome >= 6 && outcome <= 9, atBat = ends && outcome != 12 && outcome != 10;
            JArray runs = (JArray)batting["inningRuns"];
            runs[runs.Count - 1] = (int)runs[runs.Count - 1] + scoring.Count;
            if (hit) batting["hitCount"] = (int)batting["hitCount"] + 1;
            if (outcome == 9) batting["homerunCount"] = (int)batting["homerunCount"] + 1;
            if (hit) batter["gameHits"] = (int)batter["gameHits"] + 1;
            if (atBat) batter["gameAtBats"] = (int)batter["gameAtBats"] + 1;
            // The game's box score: the batter's line, and a run for each runner who scores.
            JObject line = (JObject)batter["battingStats"];
            Count(line, "atBats", atBat ? 1 : 0);
            Count(line, "hits", hit ? 1 : 0);
            Count(line, "runsBattedIn", scoring.Count);
            Count(line, "strikeOuts", outcome == 13 ? 1 : 0);
            Count(line, "walks", outcome == 12 ? 1 : 0);
            foreach (long runner in scoring) Count((JObject)Player(batting, runner)["battingStats"], "runs", 1);
            JObject pitching = (JObject)pitcherPlayer["pitchingStats"];
            pitching["outs"] = (int)pitching["outs"] + outs - before;
            pitching["hits"] = (int)pitching["hits"] + (hit ? 1 : 0);
            pitching["homeRuns"] = (int)pitching["homeRuns"] + (outcome == 9 ? 1 : 0);
            pitching["walks"] = (int)pitching["walks"] + (outcome == 12 ? 1 : 0);
            pitching["strikeOuts"] = (int)pitching["strikeOuts"] + (outcome == 13 ? 1 : 0);
            pitching["runs"] = (int)pitching["runs"] + scoring.Count;
            pitching["earnedRuns"] = (int)pitching["earnedRuns"] + scoring.Count;
            if (hit && (long)batting["teamId"] == (long)game["homeTeam"]["teamId"])
                game["interactiveState"]["homerunMeterPoints"] = Math.Min((int)defs["settings"]["homerunMeterMax"], (int)game["interactiveState"]["homerunMeterPoints"] + 10 * (outcome - 5));

            JToken[] after = bases.Select(b => b ?? JValue.CreateNull()).ToArray();
            JObject play = new JObject
            {
                { "inningNumber", inning["number"] }, { "inningFrame", inning["frame"] }, { "batter", batterId }, { "pitcher", pitcher["playerId"] },
                { "displayPitchOutcome", outcome }, { "winningRunner", null },
                { "playerOnFirst", after[0] }, { "playerOnSecond", after[1] }, { "playerOnThird", after[2] },
                { "strikeCount", count["strikeCount"] }, { "ballCount", count["ballCount"] }, { "outCount", outs }, { "hitCount", batting["hitCount"] },
                { "errorCount", fielding["errorCount"] }, { "battingLineup", batting["battingLineup"].DeepClone() }, { "runnersScoring", new JArray(scoring) },
                { "runnersStealingBase", new JArray(stolen) }, { "runnersCaughtStealing", new JArray(caught) }, { "homerunCount", batting["homerunCount"] },
                { "homerunMeterValue", game["interactiveState"]["homerunMeterPoints"] }, { "pitchesThrown", pitcher["pitchesThrown"] },
                { "pitcherFatigue", pitcher["fatigue"] }, { "batterPitchCount", count["pitchCount"] }, { "endsPlateAppearance", ends },
                { "batterStats", new JObject { { "playerId", batterId }, { "hits", batter["gameHits"] }, { "atBats", batter["gameAtBats"] } } },
                { "pitcherStats", pitching.DeepClone() }, { "skillBattingProcs", null }, { "skillFieldingProcs", null }, { "runs", runs.DeepClone() }
            };

            // The game state after the play, as the client's PlayLogic keeps it.
            inning["onFirst"] = after[0];
            inning["onSecond"] = after[1];
            inning["onThird"] = after[2];
            inning["outCount"] = outs;
            if (ends)
            {
                inning["atBatCount"] = (int)inning["atBatCount"] + 1;
                batting["atBatCount"] = (int)batting["atBatCount"] + 1;
                game["interactiveState"]["allowArcadeControlNextBatter"] = false;
            }
            if (IsOver(game, outs >= 3))
            {
                game["state"] = 2;
                if (scoring.Count > 0 && (int)inning["frame"] == 2) play["winningRunner"] = scoring.Last();
            }
            else if (outs >= 3)
            {
                int frame = (int)inning["frame"], number = (int)inning["number"];
                JObject next = (JObject)game[frame == 1 ? "homeTeam" : "awayTeam"];
                ((JArray)next["inningRuns"]).Add(0);
                game["inning"] = NewInning(frame == 1 ? number : number + 1, frame == 1 ? 2 : 1, next);
            }
            else if (ends) inning["batter"] = Batter(CurrentBatter(batting));
            return play;
        }

        static JObject Runner(long playerId, JObject pitcher)
        {
            return new JObject { { "playerId", playerId }, { "pitcherId", pitcher["playerId"] }, { "unearned", false } };
        }

        // Out, strikeout, walk, single, double, triple or home run, weighted by the batter's eye and power against the pitcher's stuff.
        int Outcome(JObject batter, JObject pitcher, double fatigue)
        {
            double bat = ((int)batter["battingVision"] + (int)batter["battingPower"] + (int)batter["battingLuck"]) / 3.0;
            double pitch = ((int)pitcher["pitchingFocus"] + (int)pitcher["pitchingSpeed"] + (int)pitcher["pitchingMojo"]) / 3.0 * (0.6 + 0.4 * fatigue);
            double edge = Math.Max(0.5, Math.Min(2.0, (bat + 10) / (pitch + 10)));
            double power = Math.Max(0.5, Math.Min(2.0, ((int)batter["battingPower"] + 10) / (bat + 10)));
            int[] outcomes = { 4, 13, 12, 6, 7, 8, 9 };
            double[] weights = { 46 / edge, 20 / edge, 8 * edge, 16 * edge, 5 * edge * power, 1 * edge, 3 * edge * power };
            return Draw(outcomes, weights);
        }

        // One of the outcomes, drawn by weight.
        int Draw(int[] outcomes, double[] weights)
        {
            double roll = random.NextDouble() * weights.Sum();
            for (int i = 0; i < outcomes.Length; i++)
            {
                roll -= weights[i];
                if (roll < 0) return outcomes[i];
            }
            return outcomes[0];
        }

        static int Runs(JToken team) { return team["inningRuns"].Sum(r => (int)r); }

        // Over from the ninth on, as the client reckons it: the home team ahead after the top or at any time in the bottom, or not tied after a full inning.
        static bool IsOver(JObject game, bool halfOver)
        {
            JObject inning = (JObject)game["inning"];
            if ((int)inning["number"] < 9) return false;
            int home = Runs(game["homeTeam"]), away = Runs(game["awayTeam"]);
            if ((int)inning["frame"] == 1) return halfOver && home > away;
            return halfOver ? home != away : home > away;
        }

        // A finished game as the game history lists it: both teams' names, records and runs by inning.
        JObject HistoryEntry(JObject game, long id)
        {
            JObject entry = new JObject { { "id", id } };
            foreach (string side in new[] { "away", "home" })
            {
                JObject team = (JObject)game[side + "Team"], record = (JObject)FindTeam((long)team["teamId"])["team"];
                entry[side + "TeamId"] = team["teamId"];
                entry[side + "TeamName"] = team["name"];
                entry[side + "TeamLocation"] = team["location"];
                entry[side + "TeamLevel"] = team["level"];
                foreach (string ability in new[] { "Batting", "Bench", "Pitching" }) entry[side + ability + "Ability"] = team[ability.ToLower() + "Ability"];
                entry[side + "ClubhouseName"] = null;
                entry[side + "ClubhouseId"] = null;
                entry[side + "TeamWins"] = record["stats"]["wins"];
                entry[side + "TeamLosses"] = record["stats"]["losses"];
                entry[side + "TeamLogoSku"] = team["logoSku"];
                entry[side + "InningRuns"] = team["inningRuns"].DeepClone();
                entry[side + "HitCount"] = team["hitCount"];
                entry[side + "ErrorCount"] = team["errorCount"];
            }
            entry["isRematchAvailable"] = false;
            entry["isRematchSuccess"] = false;
            entry["homeStats"] = null;
            return entry;
        }

        static void Count(JObject record, string key, int more) { record[key] = ((int?)record[key] ?? 0) + more; }

        // Ends the game for the user: rewards by outcome and difficulty, XP towards the next level, records and history.
        JObject Conclude(JObject user, JObject game, bool played)
        {
            JObject team = (JObject)user["team"], stats = (JObject)team["stats"];
            JObject mine = UserTeam(user, game), theirs = (JObject)(mine == game["homeTeam"] ? game["awayTeam"] : game["homeTeam"]);
            int runs = Runs(mine), against = Runs(theirs);
            bool won = played && runs > against;
            JObject rules = (JObject)defs["gameRewards"];
            int difficulty = (int)game["interactiveState"]["opponentDifficulty"];
            int coins = played ? (int)rules[won ? "winCurrency" : "lossCurrency"] : 0, bonus = played ? (int)rules["difficultyCurrency"][difficulty - 1] : 0;
            int xp = played ? (int)rules[won ? "winXp" : "lossXp"] : 0, bonusXp = played ? (int)rules["difficultyXp"][difficulty - 1] : 0;
            // A revenge won earns the rematch bonus on top.
            bool revenge = won && game["interactiveState"]["rematchId"].Type != JTokenType.Null;
            int rematch = revenge ? (int)rules["rematchCurrency"] : 0, rematchXp = revenge ? (int)rules["rematchXp"] : 0;
            JObject balance = (JObject)user["balance"];
            balance["basic"] = (long)balance["basic"] + coins + bonus + rematch;

            Count(stats, won ? "wins" : "losses", 1);
            Count(stats, "gamesPlayed", 1);
            Count(stats, "runs", runs);
            Count(stats, "hits", (int)mine["hitCount"]);
            Count(stats, "homeruns", (int)mine["homerunCount"]);
            Count(stats, "earnings", coins + bonus + rematch);
            bool streak = ((bool?)stats["isWinStreak"] ?? false) == won;
            stats["streakValue"] = streak ? ((int?)stats["streakValue"] ?? 0) + 1 : 1;
            stats["isWinStreak"] = won;
            if (won && (int)defs["progressGoal"]["stat"] == 1) user["progressGoalValue"] = (int)user["progressGoalValue"] + 1;
            foreach (JObject p in mine["players"])
            {
                JObject career = (JObject)user["roster"]["players"].FirstOrDefault(r => (long)r["id"] == (long)p["id"])?["battingStats"];
                if (career == null || (int)p["gameAtBats"] == 0) continue;
                Count(career, "atBats", (int)p["gameAtBats"]);
                Count(career, "hits", (int)p["gameHits"]);
                Count(career, "games", 1);
            }

            team["xpTotal"] = (int)team["xpTotal"] + xp + bonusXp + rematchXp;
            team["xpEarnedThisLevel"] = (int)team["xpEarnedThisLevel"] + xp + bonusXp + rematchXp;
            JArray levelUpItems = new JArray();
            while ((int)team["xpEarnedThisLevel"] >= (int)team["xpTotalThisLevel"])
            {
                team["xpEarnedThisLevel"] = (int)team["xpEarnedThisLevel"] - (int)team["xpTotalThisLevel"];
                team["level"] = (int)team["level"] + 1;
                foreach (JToken unlock in defs["settings"]["levelUpUnlocks"][team["level"].ToString()] ?? new JArray())
                    if ((int)unlock["itemType"] == 1 || (int)unlock["itemType"] == 2) levelUpItems.Add(unlock);
            }
            team["levelFraction"] = (double)(int)team["xpEarnedThisLevel"] / (int)team["xpTotalThisLevel"];
            JObject levelUp = levelUpItems.Count == 0 ? null : GrantReward(user, levelUpItems);

            JArray history = user["gameHistory"] as JArray;
            if (history == null) user["gameHistory"] = history = new JArray();
            history.Add(HistoryEntry(game, history.Count == 0 ? 1 : history.Max(h => (long)h["id"]) + 1));
            GameConcluded(user, game, played, won);
            user["game"] = null;
            user["gameBatch"] = null;
            return new JObject
            {
                { "rewards", new JObject { { "outcomeCurrency", coins }, { "difficultyCurrency", bonus }, { "rematchCurrency", rematch }, { "outcomeXp", xp }, { "difficultyXp", bonusXp }, { "rematchXp", rematchXp } } },
                { "leagueRewards", null }, { "team", team.DeepClone() }, { "balance", balance.DeepClone() }, { "progressGoalValue", user["progressGoalValue"] },
                { "gameRewardsItemContainer", null }, { "levelUpRewardsItemContainer", levelUp }, { "leaderboardRewardsItemContainer", null },
                { "lineup", Lineup(user) }, { "leagueRewardsItemContainer", null }, { "leagueMember", null }, { "pitcherSlots", user["pitcherSlots"].DeepClone() },
                { "clubhouseMember", null }, { "pendingFriendlyGames", PendingFriendlyGames(user) }
            };
        }
    }
}
