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
            withSession["getPlayerStreakStatus"] = (u, a) => Streaks(u);
            withSession["selectPitcherSlot"] = SelectPitcherSlot;
            withSession["setTeamLineup"] = SetTeamLineup;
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
            return users.Concat(opponents).FirstOrDefault(t => (long)t["team"]["teamId"] == teamId);
        }

        // An opponent near the user's level, other than the one to leave out.
        JObject PickOpponent(JObject user, JObject except)
        {
            int level = (int)user["team"]["level"];
            List<JObject> near = opponents.Where(o => o != except && Math.Abs((int)o["team"]["level"] - level) <= 2).ToList();
            if (near.Count == 0) near = opponents.Where(o => o != except).ToList();
            return near[random.Next(near.Count)];
        }

        JArray Opponents(JObject user)
        {
            JArray list = new JArray();
            JObject last = null;
            for (int i = 0; i < 3; i++) list.Add(OpponentResult(last = PickOpponent(user, last)));
            return list;
        }

        static JObject OpponentResult(JObject team)
        {
            JObject r = BaseTeam(team);
            r["leagueGroupPosition"] = null;
            r["standingsBonus"] = 0;
            r["stats"] = team["team"]["stats"].DeepClone();
            return r;
        }

        static JObject BaseTeam(JObject team)
        {
            JObject r = new JObject();
            foreach (string key in new[] { "teamId", "name", "location", "logoSku", "level", "rating", "battingAbility", "benchAbility", "pitchingAbility" })
                r[key] = team["team"][key];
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

        JToken Streaks(JObject user)
        {
            JArray streaks = new JArray(user["roster"]["players"].Select(p => new JObject { { "playerId", p["id"] }, { "streakState", p["streakState"] }, { "streakExpiresOnDelta", null } }));
            return new JObject { { "playerStreaks", streaks }, { "playerStreakRefreshesOnDelta", new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1), TimeSpan.Zero).ToUnixTimeMilliseconds() - Now() } };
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

        // Nine batters and nine fielders of the same players (the pitcher first in the field), the rest of the roster's choice on the bench.
        JToken SetTeamLineup(JObject user, JObject args)
        {
            JObject roster = (JObject)user["roster"];
            HashSet<long> ids = new HashSet<long>(roster["players"].Select(p => (long)p["id"]));
            List<long> batting = args["battingLineup"].Select(i => (long)i).ToList(), fielding = args["fieldingLineup"].Select(i => (long)i).ToList();
            List<long> bench = (args["bench"] ?? new JArray()).Select(i => (long)i).ToList();
            bool valid = batting.Count == 9 && fielding.Count == 9 && batting.Distinct().Count() == 9 && !batting.Except(fielding).Any()
                && batting.Concat(bench).All(ids.Contains) && !bench.Intersect(batting).Any() && bench.Distinct().Count() == bench.Count;
            if (!valid) throw new ApiError(1014, "InvalidLineup", "invalid lineup");
            roster["battingLineup"] = new JArray(batting);
            roster["fieldingLineup"] = new JArray(fielding);
            roster["bench"] = new JArray(bench);
            UpdateAbilities(user);
            return new JObject
            {
                { "battingLineup", roster["battingLineup"].DeepClone() }, { "fieldingLineup", roster["fieldingLineup"].DeepClone() },
                { "bench", roster["bench"].DeepClone() }, { "team", user["team"].DeepClone() }
            };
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

            JObject home = GameTeam(user, args["arcadeBatters"] as JArray);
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
            return StartGameResult(user, game);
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
                { "numberOfFriends", 0 }, { "relieverFriends", new JArray() }, { "friendRelieversRefreshOnDelta", 0 }, { "friend", null }, { "pendingFriendlyGames", 0 }
            };
        }

        // A team as it plays a game: its players with their game counts, lineups, and its starter fresh on the mound.
        static JObject GameTeam(JObject team, JArray arcadeBatters)
        {
            JObject t = BaseTeam(team);
            t["id"] = team["team"]["teamId"];
            JArray players = new JArray();
            foreach (JObject p in team["roster"]["players"])
            {
                JObject g = (JObject)p.DeepClone();
                g["careerHits"] = (int?)p["battingStats"]["hits"] ?? 0;
                g["careerAtBats"] = (int?)p["battingStats"]["atBats"] ?? 0;
                g["gameHits"] = 0;
                g["gameAtBats"] = 0;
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
            while ((int)game["state"] == 1 && !ArcadeBatterUp(game, userTeamId))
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
            while ((int)game["state"] == 1) Play(game);
            return Resolved(user);
        }

        JObject Resolved(JObject user)
        {
            JObject game = (JObject)user["game"];
            JObject result = new JObject { { "game", game.DeepClone() }, { "gameSummary", null } };
            if ((int)game["state"] == 2) result["gameSummary"] = Conclude(user, game, true);
            return result;
        }

        // Leaving a game loses it.
        JToken AbandonGame(JObject user, JObject args)
        {
            JObject game = ActiveGame(user, args);
            Conclude(user, game, false);
            return new JObject
            {
                { "playerStreaks", Streaks(user)["playerStreaks"] }, { "leagueGroupMember", null }, { "team", user["team"].DeepClone() },
                { "pitcherSlots", user["pitcherSlots"].DeepClone() }, { "pendingFriendlyGames", 0 }
            };
        }

        // One plate appearance: an outcome drawn from the batter against the pitcher, the runners moved, the count kept.
        JObject Play(JObject game)
        {
            JObject inning = (JObject)game["inning"], batting = Batting(game), fielding = Fielding(game);
            JObject pitcher = (JObject)fielding["pitcher"];
            long batterId = CurrentBatter(batting);
            JObject batter = (JObject)batting["players"].First(p => (long)p["id"] == batterId);
            JObject pitcherPlayer = (JObject)fielding["players"].First(p => (long)p["id"] == (long)pitcher["playerId"]);

            int pitches = random.Next(1, 8);
            pitcher["pitchesThrown"] = (int)pitcher["pitchesThrown"] + pitches;
            pitcher["fatigue"] = Math.Max(0.0, 1.0 - (int)pitcher["pitchesThrown"] / (60.0 + (int)pitcherPlayer["pitchingFocus"]));
            int outcome = Outcome(batter, pitcherPlayer, (double)pitcher["fatigue"]);

            List<long> runners = new List<long>(), scoring = new List<long>();
            JToken[] bases = { inning["onFirst"], inning["onSecond"], inning["onThird"] };
            int outs = (int)inning["outCount"];
            int reach = outcome == 6 || outcome == 12 ? 1 : outcome == 7 ? 2 : outcome == 8 ? 3 : outcome == 9 ? 4 : 0;
            if (outcome == 4 && bases[0].Type != JTokenType.Null && outs < 2 && random.NextDouble() < 0.3)
            {
                outcome = 5;
                bases[0] = null;
                outs += 2;
            }
            else if (outcome == 4 || outcome == 13)
            {
                outs++;
                if (outcome == 4 && outs < 3 && bases[2].Type != JTokenType.Null && random.NextDouble() < 0.4)
                {
                    outcome = 10;
                    scoring.Add((long)bases[2]["playerId"]);
                    bases[2] = null;
                }
            }
            else if (outcome == 12)
            {
                // A walk forces runners only as far as the bases behind them are taken.
                JToken moving = Runner(batterId, pitcher);
                for (int b = 0; b < 3 && moving != null; b++)
                {
                    JToken held = bases[b].Type == JTokenType.Null ? null : bases[b];
                    bases[b] = moving;
                    moving = held;
                }
                if (moving != null) scoring.Add((long)moving["playerId"]);
            }
            else
            {
                for (int b = 2; b >= 0; b--)
                {
                    if (bases[b].Type == JTokenType.Null) continue;
                    if (b + reach >= 3) scoring.Add((long)bases[b]["playerId"]);
                    else bases[b + reach] = bases[b];
                    bases[b] = null;
                }
                if (reach == 4) scoring.Add(batterId);
                else bases[reach - 1] = Runner(batterId, pitcher);
            }
            for (int b = 0; b < 3; b++) if (bases[b] == null) bases[b] = JValue.CreateNull();
            outs = Math.Min(3, outs);

            bool hit = outcome >= 6 && outcome <= 9, atBat = outcome != 12 && outcome != 10;
            JArray runs = (JArray)batting["inningRuns"];
            runs[runs.Count - 1] = (int)runs[runs.Count - 1] + scoring.Count;
            if (hit) batting["hitCount"] = (int)batting["hitCount"] + 1;
            if (outcome == 9) batting["homerunCount"] = (int)batting["homerunCount"] + 1;
            if (hit) batter["gameHits"] = (int)batter["gameHits"] + 1;
            if (atBat) batter["gameAtBats"] = (int)batter["gameAtBats"] + 1;
            JObject pitching = (JObject)pitcherPlayer["pitchingStats"];
            pitching["outs"] = (int)pitching["outs"] + outs - (int)inning["outCount"];
            pitching["hits"] = (int)pitching["hits"] + (hit ? 1 : 0);
            pitching["homeRuns"] = (int)pitching["homeRuns"] + (outcome == 9 ? 1 : 0);
            pitching["walks"] = (int)pitching["walks"] + (outcome == 12 ? 1 : 0);
            pitching["strikeOuts"] = (int)pitching["strikeOuts"] + (outcome == 13 ? 1 : 0);
            pitching["runs"] = (int)pitching["runs"] + scoring.Count;
            pitching["earnedRuns"] = (int)pitching["earnedRuns"] + scoring.Count;
            if (hit && (long)batting["teamId"] == (long)game["homeTeam"]["teamId"])
                game["interactiveState"]["homerunMeterPoints"] = Math.Min((int)defs["settings"]["homerunMeterMax"], (int)game["interactiveState"]["homerunMeterPoints"] + 10 * reach);

            int strikes = outcome == 13 ? 3 : Math.Min(2, random.Next(0, pitches)), balls = outcome == 12 ? 4 : Math.Min(3, pitches - 1 - Math.Min(strikes, pitches - 1));
            JObject play = new JObject
            {
                { "inningNumber", inning["number"] }, { "inningFrame", inning["frame"] }, { "batter", batterId }, { "pitcher", pitcher["playerId"] },
                { "displayPitchOutcome", outcome }, { "winningRunner", null },
                { "playerOnFirst", bases[0] }, { "playerOnSecond", bases[1] }, { "playerOnThird", bases[2] },
                { "strikeCount", strikes }, { "ballCount", balls }, { "outCount", outs }, { "hitCount", batting["hitCount"] },
                { "errorCount", fielding["errorCount"] }, { "battingLineup", batting["battingLineup"].DeepClone() }, { "runnersScoring", new JArray(scoring) },
                { "runnersStealingBase", new JArray() }, { "runnersCaughtStealing", new JArray() }, { "homerunCount", batting["homerunCount"] },
                { "homerunMeterValue", game["interactiveState"]["homerunMeterPoints"] }, { "pitchesThrown", pitcher["pitchesThrown"] },
                { "pitcherFatigue", pitcher["fatigue"] }, { "batterPitchCount", pitches }, { "endsPlateAppearance", true },
                { "batterStats", new JObject { { "playerId", batterId }, { "hits", batter["gameHits"] }, { "atBats", batter["gameAtBats"] } } },
                { "pitcherStats", pitching.DeepClone() }, { "skillBattingProcs", null }, { "skillFieldingProcs", null }, { "runs", runs.DeepClone() }
            };

            // The game state after the play, as the client's PlayLogic keeps it.
            inning["onFirst"] = bases[0];
            inning["onSecond"] = bases[1];
            inning["onThird"] = bases[2];
            inning["outCount"] = outs;
            inning["atBatCount"] = (int)inning["atBatCount"] + 1;
            batting["atBatCount"] = (int)batting["atBatCount"] + 1;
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
            else inning["batter"] = Batter(CurrentBatter(batting));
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
            double roll = random.NextDouble() * weights.Sum();
            for (int i = 0; i < outcomes.Length; i++)
            {
                roll -= weights[i];
                if (roll < 0) return outcomes[i];
            }
            return 4;
        }

        // Over from the ninth on, as the client reckons it: the home team ahead after the top or at any time in the bottom, or not tied after a full inning.
        static bool IsOver(JObject game, bool halfOver)
        {
            JObject inning = (JObject)game["inning"];
            if ((int)inning["number"] < 9) return false;
            int home = game["homeTeam"]["inningRuns"].Sum(r => (int)r), away = game["awayTeam"]["inningRuns"].Sum(r => (int)r);
            if ((int)inning["frame"] == 1) return halfOver && home > away;
            return halfOver ? home != away : home > away;
        }

        // Ends the game for the user: rewards by outcome and difficulty, XP towards the next level, records and history.
        JObject Conclude(JObject user, JObject game, bool played)
        {
            JObject team = (JObject)user["team"], stats = (JObject)team["stats"];
            JObject mine = (JObject)game["homeTeam"], theirs = (JObject)game["awayTeam"];
            int runs = mine["inningRuns"].Sum(r => (int)r), against = theirs["inningRuns"].Sum(r => (int)r);
            bool won = played && runs > against;
            JObject rules = (JObject)defs["gameRewards"];
            int difficulty = (int)game["interactiveState"]["opponentDifficulty"];
            int coins = played ? (int)rules[won ? "winCurrency" : "lossCurrency"] : 0, bonus = played ? (int)rules["difficultyCurrency"][difficulty - 1] : 0;
            int xp = played ? (int)rules[won ? "winXp" : "lossXp"] : 0, bonusXp = played ? (int)rules["difficultyXp"][difficulty - 1] : 0;
            JObject balance = (JObject)user["balance"];
            balance["basic"] = (long)balance["basic"] + coins + bonus;

            stats[won ? "wins" : "losses"] = (int)stats[won ? "wins" : "losses"] + 1;
            stats["gamesPlayed"] = (int)stats["gamesPlayed"] + 1;
            stats["runs"] = (int)stats["runs"] + runs;
            stats["hits"] = (int)stats["hits"] + (int)mine["hitCount"];
            stats["homeruns"] = (int)stats["homeruns"] + (int)mine["homerunCount"];
            stats["earnings"] = (int)stats["earnings"] + coins + bonus;
            bool streak = (bool)stats["isWinStreak"] == won;
            stats["streakValue"] = streak ? (int)stats["streakValue"] + 1 : 1;
            stats["isWinStreak"] = won;
            if (won && (int)defs["progressGoal"]["stat"] == 1) user["progressGoalValue"] = (int)user["progressGoalValue"] + 1;
            foreach (JObject p in mine["players"])
            {
                JObject career = (JObject)user["roster"]["players"].FirstOrDefault(r => (long)r["id"] == (long)p["id"])?["battingStats"];
                if (career == null || (int)p["gameAtBats"] == 0) continue;
                career["atBats"] = ((int?)career["atBats"] ?? 0) + (int)p["gameAtBats"];
                career["hits"] = ((int?)career["hits"] ?? 0) + (int)p["gameHits"];
                career["games"] = ((int?)career["games"] ?? 0) + 1;
            }

            team["xpTotal"] = (int)team["xpTotal"] + xp + bonusXp;
            team["xpEarnedThisLevel"] = (int)team["xpEarnedThisLevel"] + xp + bonusXp;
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
            history.Add(new JObject { { "game", game.DeepClone() }, { "finished", Now() }, { "won", won } });
            user["game"] = null;
            user["gameBatch"] = null;
            return new JObject
            {
                { "rewards", new JObject { { "outcomeCurrency", coins }, { "difficultyCurrency", bonus }, { "rematchCurrency", 0 }, { "outcomeXp", xp }, { "difficultyXp", bonusXp }, { "rematchXp", 0 } } },
                { "leagueRewards", null }, { "team", team.DeepClone() }, { "balance", balance.DeepClone() }, { "progressGoalValue", user["progressGoalValue"] },
                { "gameRewardsItemContainer", null }, { "levelUpRewardsItemContainer", levelUp }, { "leaderboardRewardsItemContainer", null },
                { "lineup", Lineup(user) }, { "leagueRewardsItemContainer", null }, { "leagueMember", null }, { "pitcherSlots", user["pitcherSlots"].DeepClone() },
                { "clubhouseMember", null }, { "pendingFriendlyGames", 0 }
            };
        }
    }
}
