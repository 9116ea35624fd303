// Stand-in for the game server's team methods: lineups and pitcher slots, training, combining, skills, renames, logos,
// game history and team info, applied to the user's in-memory state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Api
    {
        static readonly string[] BatterAbilities = { "BattingVision", "BattingPower", "BattingLuck" };
        static readonly string[] PitcherAbilities = { "PitchingFocus", "PitchingSpeed", "PitchingMojo" };
        static readonly string[] Ranks = { "None", "Rookie", "A", "AA", "AAA", "Major", "AllStar", "HallOfFame" };

        partial void TeamMethods()
        {
            withSession["getPlayerStreakStatus"] = GetPlayerStreakStatus;
            withSession["setTeamLineup"] = SetTeamLineup;
            withSession["fillPitcherSlot"] = FillPitcherSlot;
            withSession["applyTrainingCards"] = ApplyTrainingCards;
            withSession["combinePlayers"] = CombinePlayers;
            withSession["selectPlayerSkill"] = SelectPlayerSkill;
            withSession["resetPlayerSkillsUsingCurrency"] = (u, a) => ResetPlayerSkills(u, a, false);
            withSession["resetPlayerSkillsUsingToken"] = (u, a) => ResetPlayerSkills(u, a, true);
            withSession["renameTeam"] = RenameTeam;
            withSession["changeTeamLogo"] = ChangeTeamLogo;
            withSession["renamePlayer"] = RenamePlayer;
            withSession["getGameHistory"] = (u, a) => new JObject { { "gameResults", (u["gameHistory"] ?? new JArray()).DeepClone() } };
        }

        JObject Settings { get { return (JObject)defs["settings"]; } }

        static JObject RosterPlayer(JObject user, long id)
        {
            JObject player = (JObject)user["roster"]["players"].FirstOrDefault(p => (long)p["id"] == id);
            if (player == null) throw new ApiError(1025, "InvalidPlayer", "no player " + id + " on the roster");
            return player;
        }

        static List<long> Ids(JObject args, string key)
        {
            JArray list = args[key] as JArray;
            return list == null ? new List<long>() : list.Select(i => (long)i).ToList();
        }

        // Each player's streak; one whose expiry has passed has ended.
        JToken GetPlayerStreakStatus(JObject user, JObject args)
        {
            long now = Now();
            JArray streaks = new JArray();
            foreach (JObject p in user["roster"]["players"])
            {
                long? expires = (long?)p["streakExpiresOn"];
                if (expires != null && expires <= now)
                {
                    p["streakState"] = 0;
                    p.Remove("streakExpiresOn");
                    expires = null;
                }
                streaks.Add(new JObject { { "playerId", p["id"] }, { "streakState", p["streakState"] }, { "streakExpiresOnDelta", expires == null ? null : (JToken)(expires - now) } });
            }
            return new JObject { { "playerStreaks", streaks }, { "playerStreakRefreshesOnDelta", null } };
        }

        // Nine distinct batters' order and the same nine in the field with a pitcher first; the bench holds other batters, up to the unlocked slots.
        JToken SetTeamLineup(JObject user, JObject args)
        {
            JObject roster = (JObject)user["roster"];
            List<long> batting = Ids(args, "battingLineup"), fielding = Ids(args, "fieldingLineup"), bench = Ids(args, "bench");
            int benchSlots = Settings["benchUnlockLevels"].Count(l => (int)l <= (int)user["team"]["level"]);
            if (batting.Count != 9 || batting.Distinct().Count() != 9 || fielding.Count != 9 || !fielding.OrderBy(i => i).SequenceEqual(batting.OrderBy(i => i)))
                throw new ApiError(1014, "InvalidLineup", "the batting order and the field need the same nine players");
            if ((int)RosterPlayer(user, fielding[0])["role"] != 1 || fielding.Skip(1).Any(i => (int)RosterPlayer(user, i)["role"] != 2))
                throw new ApiError(1014, "InvalidLineup", "a pitcher fields first and batters the other positions");
            if (bench.Count > benchSlots || bench.Distinct().Count() != bench.Count || bench.Any(i => batting.Contains(i) || (int)RosterPlayer(user, i)["role"] != 2))
                throw new ApiError(1014, "InvalidLineup", "the bench holds up to " + benchSlots + " batters who are not in the lineup");
            roster["battingLineup"] = new JArray(batting);
            roster["fieldingLineup"] = new JArray(fielding);
            roster["bench"] = new JArray(bench);
            UpdateAbilities(user);
            return new JObject { { "battingLineup", roster["battingLineup"].DeepClone() }, { "fieldingLineup", roster["fieldingLineup"].DeepClone() },
                { "bench", roster["bench"].DeepClone() }, { "team", user["team"].DeepClone() } };
        }

        // A slot's starter (a starting pitcher not starting another slot) and up to three relievers; the active starter's change reaches the lineups.
        JToken FillPitcherSlot(JObject user, JObject args)
        {
            long slotId = (long?)args["slotId"] ?? 0, starterId = (long?)args["starterId"] ?? 0;
            List<long> relievers = Ids(args, "relieverIds");
            JObject slot = (JObject)user["pitcherSlots"].FirstOrDefault(s => (long)s["slotId"] == slotId);
            if (slot == null) throw new ApiError(1043, "InvalidPitcherSlot", "no pitcher slot " + slotId);
            if (starterId != 0 && ((int)RosterPlayer(user, starterId)["role"] != 1 || (int)RosterPlayer(user, starterId)["specialization"] != 1))
                throw new ApiError(1046, "InvalidPitcherSlotPlayer", "the starter must be a starting pitcher");
            if (starterId != 0 && user["pitcherSlots"].Any(s => s != slot && (long?)s["starterId"] == starterId))
                throw new ApiError(1044, "PitcherAlreadyUsed", "that pitcher starts another slot");
            if (relievers.Count > 3 || relievers.Distinct().Count() != relievers.Count || relievers.Contains(starterId) || relievers.Any(i => (int)RosterPlayer(user, i)["role"] != 1))
                throw new ApiError(1046, "InvalidPitcherSlotPlayer", "up to three other pitchers relieve");
            JObject roster = (JObject)user["roster"];
            long? oldStarter = (long?)slot["starterId"];
            if (oldStarter != null && starterId != 0 && oldStarter != starterId)
                foreach (string list in new[] { "battingLineup", "fieldingLineup" })
                {
                    JArray order = (JArray)roster[list];
                    for (int i = 0; i < order.Count; i++) if ((long)order[i] == oldStarter) order[i] = starterId;
                }
            slot["starterId"] = starterId == 0 ? null : (JToken)starterId;
            slot["relieverIds"] = new JArray(relievers);
            UpdateAbilities(user);
            return new JObject { { "slot", slot.DeepClone() }, { "battingLineup", roster["battingLineup"].DeepClone() },
                { "fieldingLineup", roster["fieldingLineup"].DeepClone() }, { "team", user["team"].DeepClone() } };
        }

        // The curve through the defs' points, held at its ends (the client's DataCurve).
        static double Curve(JToken points, double t)
        {
            List<JToken> p = points.ToList();
            if (p.Count == 0) return 0;
            if (t <= (double)p[0]["x"]) return (double)p[0]["y"];
            for (int i = 1; i < p.Count; i++)
            {
                double x0 = (double)p[i - 1]["x"], x1 = (double)p[i]["x"];
                if (x0 <= t && t < x1) return (double)p[i - 1]["y"] + ((double)p[i]["y"] - (double)p[i - 1]["y"]) * (t - x0) / (x1 - x0);
            }
            return (double)p[p.Count - 1]["y"];
        }

        // Level fields of an ability: level, points toward the next, points that level needs.
        static string LevelKey(string ability)
        {
            switch (ability)
            {
                case "BattingVision": return "bVision";
                case "BattingPower": return "bPower";
                case "BattingLuck": return "bLuck";
                case "PitchingFocus": return "pFocus";
                case "PitchingSpeed": return "pSpeed";
                default: return "pLuck";
            }
        }

        static string RawKey(string ability)
        {
            return ability.Substring(0, 1).ToLowerInvariant() + ability.Substring(1);
        }

        static string[] Abilities(JToken player)
        {
            return (int)player["role"] == 2 ? BatterAbilities : PitcherAbilities;
        }

        int LevelCap(JToken player)
        {
            return (int)defs["trainingRankLevelCaps"][Ranks[(int)player["rank"]]];
        }

        // Training hands from the card values and attributes, as the client ranks them: five, four or a full house, plus a flush.
        double HandBonus(List<JToken> cards)
        {
            if (cards.Count < 4) return 0;
            JToken table = Settings["trainingHandBonusTable"];
            Func<string, double> bonus = hand => (double?)table[hand] ?? 0;
            List<int> groups = cards.GroupBy(c => (int)c["value"]).Select(g => g.Count()).ToList();
            double total = groups.Contains(5) ? bonus("FiveOfAKind") : groups.Contains(4) ? bonus("FourOfAKind")
                : groups.Contains(3) && groups.Contains(2) ? bonus("FullHouse") : 0;
            if (cards.Where(c => !IsComboCard(c)).GroupBy(c => CardAttribute(c)).Any(g => g.Count() == 5)) total += bonus("Flush");
            return total;
        }

        static readonly string[] CardAttributes = { "None", "BattingVision", "BattingPower", "BattingLuck", "PitchingFocus", "PitchingSpeed", "PitchingMojo", "BattingAll", "PitchingAll" };

        // A card's attribute by name, whether it is kept as a name or a number.
        static string CardAttribute(JToken card)
        {
            JToken a = card["attribute"];
            return a.Type == JTokenType.Integer ? CardAttributes[(int)a] : (string)a;
        }

        static bool IsComboCard(JToken card)
        {
            return CardAttribute(card) == "BattingAll" || CardAttribute(card) == "PitchingAll";
        }

        // Cards leave the inventory; each adds its value (times the hand, streak, star and skill bonuses) to its ability, a combo card to
        // every ability below the rank's cap; points past a level's need raise the level along the defs' curve.
        JToken ApplyTrainingCards(JObject user, JObject args)
        {
            JObject player = RosterPlayer(user, (long?)args["playerId"] ?? 0);
            List<long> ids = Ids(args, "trainingCardIds");
            JArray owned = (JArray)user["trainingCards"];
            List<JToken> cards = ids.Select(id => owned.FirstOrDefault(c => (long)c["id"] == id)).ToList();
            string prefix = (int)player["role"] == 2 ? "Batting" : "Pitching";
            if (cards.Count == 0 || cards.Any(c => c == null) || ids.Distinct().Count() != ids.Count || cards.Any(c => !CardAttribute(c).StartsWith(prefix)))
                throw new ApiError(1052, "InvalidTrainingCard", "the cards must be yours and fit the player's role");

            int cap = LevelCap(player);
            List<string> procs = TrainingSkills(user, player);
            double bonus = HandBonus(cards) + procs.Sum(e => SkillAmount(user, player, e));
            if ((int)player["streakState"] == 2) bonus += (double)Settings["coldStreakTrainingBonus"];
            if ((int)player["playerType"] == 2) bonus += (double)Settings["mlbPlayerTrainingModifier"];
            Dictionary<string, int> gained = Abilities(player).ToDictionary(a => a, a => 0);
            foreach (JToken card in cards)
            {
                foreach (string ability in IsComboCard(card) ? Abilities(player) : new[] { CardAttribute(card) })
                    if ((int)player[LevelKey(ability) + "Level"] < cap) gained[ability] += (int)card["value"];
                card.Remove();
            }
            foreach (string ability in gained.Keys)
            {
                if (gained[ability] == 0) continue;
                string key = LevelKey(ability);
                int level = (int)player[key + "Level"], points = (int)player[key + "Points"] + (int)Math.Round(gained[ability] * (1 + bonus));
                int need = (int)player[key + "PointsToLevel"], levels = 0;
                while (level < cap && points >= need)
                {
                    points -= need;
                    level++;
                    levels++;
                    need = (int)Curve(Settings["trainingPointsPerLevel"], level);
                }
                player[key + "Level"] = level;
                player[key + "Points"] = level < cap ? points : 0;
                player[key + "PointsToLevel"] = need;
                player[RawKey(ability)] = (int)player[RawKey(ability)] + levels;
            }
            UpdateAbilities(user);
            return new JObject { { "player", player.DeepClone() }, { "balance", user["balance"].DeepClone() }, { "skillProcs", new JArray(procs) } };
        }

        // The player's chosen skills whose defs work in training.
        List<string> TrainingSkills(JObject user, JToken player)
        {
            return player["skills"].Children<JProperty>().SelectMany(p => p.Value.Select(e => (string)e))
                .Where(e => (int?)Settings["buffEffectDefResults"][e]?["buffType"] == 6).ToList();
        }

        double SkillAmount(JObject user, JToken player, string effectType)
        {
            JToken buff = user["roster"]["buffs"].FirstOrDefault(b => (long?)b["playerId"] == (long)player["id"] && (string)b["effectType"] == effectType && (int)b["state"] == 1);
            return buff == null ? 0 : (double)buff["amount"];
        }

        // The client's training-points total: the curve's points for every level below each raw attribute, plus the points banked.
        double TrainingPointsTotal(JToken p)
        {
            double total = 0;
            foreach (string ability in Abilities(p))
            {
                for (int l = 0; l < (int)p[RawKey(ability)]; l++) total += (int)Curve(Settings["trainingPointsPerLevel"], l);
                total += (int)p[LevelKey(ability) + "Points"];
            }
            return total;
        }

        // The chance the client shows (CombineLogic), from the settings' combine curves.
        double CombineChance(JToken target, List<JObject> sources)
        {
            JObject s = Settings;
            string rank = Ranks[(int)target["rank"]];
            double value = sources.Sum(p => (int)Curve(s["combineValueRankValues"], (int)p["rank"]) + (int)Curve(s["combineValueTrainingValues"], TrainingPointsTotal(p)));
            value *= Curve(s["combineTargetMultipliers"][rank], TrainingPointsTotal(target)) * Curve(s["combineNumberOfSourcesMultiplier"], sources.Count);
            return Curve(s["combineChances"][rank], value);
        }

        // Reserve players of the target's role are traded in for the target's combine cost each; the target moves up a rank by the drawn chance.
        JToken CombinePlayers(JObject user, JObject args)
        {
            JObject roster = (JObject)user["roster"];
            JObject target = RosterPlayer(user, (long?)args["targetPlayerId"] ?? 0);
            List<long> ids = Ids(args, "sourcePlayerIds");
            List<JObject> sources = ids.Select(id => RosterPlayer(user, id)).ToList();
            if (sources.Count == 0 || sources.Count > 4 || ids.Distinct().Count() != ids.Count || ids.Contains((long)target["id"]) || sources.Any(p => (int)p["role"] != (int)target["role"]))
                throw new ApiError(1041, "InvalidCombinePlayer", "one to four other players of the target's role");
            if (ids.Any(id => roster["battingLineup"].Any(i => (long)i == id) || user["pitcherSlots"].Any(s => (long?)s["starterId"] == id)))
                throw new ApiError(1041, "InvalidCombinePlayer", "players in the lineup or starting a slot can't be traded in");
            JObject balance = (JObject)user["balance"];
            int cost = (int)target["combineCost"] * sources.Count;
            if ((int)balance["basic"] < cost) throw new ApiError(1018, "BasicCurrencyInsufficientFunds", "not enough coins");

            double chance = CombineChance(target, sources);
            balance["basic"] = (int)balance["basic"] - cost;
            foreach (JObject p in sources)
            {
                p.Remove();
                foreach (JToken i in roster["bench"].Where(i => (long)i == (long)p["id"]).ToList()) i.Remove();
                foreach (JToken i in user["pitcherSlots"].SelectMany(s => s["relieverIds"]).Where(i => (long)i == (long)p["id"]).ToList()) i.Remove();
            }
            balance["currentInventorySize"] = roster["players"].Count();
            if ((int)target["rank"] < Ranks.Length - 1 && random.NextDouble() < chance) target["rank"] = (int)target["rank"] + 1;
            UpdateAbilities(user);
            return new JObject { { "player", target.DeepClone() }, { "balance", balance.DeepClone() }, { "clubhouseMember", null } };
        }

        // The milestones of the player's skill table for an ability.
        JToken Milestones(JToken player, string ability)
        {
            string table = (int)player["role"] == 2 ? "batterSkills" : (int)player["specialization"] == 1 ? "starterSkills" : "relieverSkills";
            return Settings[table][ability] ?? new JArray();
        }

        // One buff of a milestone the player's ability level has reached and that has none chosen yet; the skill becomes the player's buff.
        JToken SelectPlayerSkill(JObject user, JObject args)
        {
            JObject player = RosterPlayer(user, (long?)args["playerId"] ?? 0);
            int abilityId = (int?)args["abilityId"] ?? 0, level = (int?)args["level"] ?? 0, effectId = (int?)args["effectType"] ?? 0;
            string ability = abilityId >= 1 && abilityId <= 6 ? (BatterAbilities.Concat(PitcherAbilities).ToArray())[abilityId - 1] : "";
            JToken milestone = Abilities(player).Contains(ability) ? Milestones(player, ability).FirstOrDefault(m => (int)m["level"] == level) : null;
            JToken choice = milestone == null ? null : milestone["buffs"].FirstOrDefault(b => EffectId((string)b["effectType"]) == effectId);
            JObject skills = (JObject)player["skills"];
            JArray chosen = (JArray)skills[ability] ?? new JArray();
            if (choice == null || (int)player[LevelKey(ability) + "Level"] < level || milestone["buffs"].Any(b => chosen.Any(c => (string)c == (string)b["effectType"])))
                throw new ApiError(1029, "InvalidPlayerSkill", "that skill is not open to this player");
            chosen.Add((string)choice["effectType"]);
            skills[ability] = chosen;
            JToken def = Settings["buffEffectDefResults"][(string)choice["effectType"]];
            JObject buff = new JObject
            {
                { "id", user["roster"]["buffs"].Select(b => (long)b["id"]).DefaultIfEmpty(0).Max() + 1 }, { "playerId", player["id"] }, { "scope", 2 },
                { "buffType", def == null ? 4 : def["buffType"] }, { "effectType", choice["effectType"] }, { "amount", choice["amount"] }, { "state", 1 }
            };
            ((JArray)user["roster"]["buffs"]).Add(buff);
            return new JObject { { "player", player.DeepClone() }, { "buff", buff.DeepClone() } };
        }

        static readonly string[] EffectNames = { "None", "BattingVision", "BattingPower", "BattingLuck", "PitchingFocus", "PitchingSpeed", "PitchingLuck",
            "HomeRunHelper", "StrikeZoned", "BaseBandit", "SharpeningEye", "InAPinch", "MoneyWalk", "GoldenGlove", "FullCountFocus", "PushItToTheLimit",
            "InTheZone", "Eager", "MomentumMaker", "BaseGreed", "BonusForBases", "HotStart", "WillHitForCoins", "PowerUp", "OverTheWall", "ColdWorkout",
            "ErrorCorrection", "TradeableAsset", "MascotBench", "StellarWorkout", "RisingStar", "HotterThanHot", "Inspiration", "BetterBatter1", "KChing",
            "BetterBatter2", "ExcellencePays", "BaneOfLefties", "BaneOfRighties", "StrongWill", "WetBlanket", "IronMan1", "Sprinter1", "FrontRunner",
            "Underdog", "Vigilance", "NoHitWonder", "IronMan2", "Sprinter2", "HighHeat", "Closer", "Reliever", "OddMojo" };

        static int EffectId(string name)
        {
            return Array.IndexOf(EffectNames, name);
        }

        // Clears the player's skills and their buffs for a reset token, or for the settings' price in credits.
        JToken ResetPlayerSkills(JObject user, JObject args, bool token)
        {
            JObject player = RosterPlayer(user, (long?)args["playerId"] ?? 0);
            JObject balance = (JObject)user["balance"];
            string key = token ? "playerSkillsResetBalance" : "premium";
            int price = token ? 1 : (int)Settings["resetPlayerSkillsCost"];
            if (((int?)balance[key] ?? 0) < price) throw new ApiError(1057, "ResetPlayerSkillsInsufficientFunds", token ? "no reset token" : "not enough credits");
            balance[key] = (int)balance[key] - price;
            player["skills"] = new JObject();
            foreach (JToken b in user["roster"]["buffs"].Where(b => (long?)b["playerId"] == (long)player["id"]).ToList()) b.Remove();
            return balance.DeepClone();
        }

        // A new name and location, paid with a team rename token or the settings' price in credits.
        JToken RenameTeam(JObject user, JObject args)
        {
            string name = Text(args, "name").Trim(), location = Text(args, "location").Trim();
            if (name.Length == 0 || location.Length == 0) throw new ApiError(102, "InvalidRequestBody", "team name and location are required");
            JObject balance = (JObject)user["balance"];
            bool token = (int?)args["currencyType"] == 12;
            string key = token ? "teamRenameBalance" : "premium";
            int price = token ? 1 : (int)Settings["teamRenamePrice"];
            if (((int?)balance[key] ?? 0) < price) throw new ApiError(1094, "TeamRenameInsufficientFunds", "not enough to rename the team");
            balance[key] = (int)balance[key] - price;
            user["team"]["name"] = name;
            user["team"]["location"] = location;
            return balance.DeepClone();
        }

        // One of the defs' logos, bought at its price the first time.
        JToken ChangeTeamLogo(JObject user, JObject args)
        {
            string sku = Text(args, "logoSku");
            JToken def = defs["teamLogoDefs"].FirstOrDefault(d => (string)d["sku"] == sku);
            if (def == null) throw new ApiError(1056, "LogoDefNotFound", "unknown logo " + sku);
            if (!user["teamLogos"].Any(t => (string)t["sku"] == sku))
            {
                JObject balance = (JObject)user["balance"];
                string key = (int)def["currency"] == 2 ? "premium" : "basic";
                if ((int)balance[key] < (int)def["price"]) throw new ApiError(key == "premium" ? 1019 : 1018, "InsufficientFunds", "not enough to buy that logo");
                balance[key] = (int)balance[key] - (int)def["price"];
                ((JArray)user["teamLogos"]).Add(new JObject { { "sku", sku } });
            }
            user["team"]["logoSku"] = sku;
            return new JObject();
        }

        // A new first and last name for one of the user's own players, at the defs' rename price.
        JToken RenamePlayer(JObject user, JObject args)
        {
            JObject player = RosterPlayer(user, (long?)args["playerId"] ?? 0);
            string first = Text(args, "firstName").Trim(), last = Text(args, "lastName").Trim();
            if (first.Length == 0 || last.Length == 0) throw new ApiError(102, "InvalidRequestBody", "first and last name are required");
            if ((int)player["playerType"] == 2) throw new ApiError(1250, "CannotRenameMLBPlayer", "star players keep their names");
            JToken def = defs["playerRenameDef"];
            JObject balance = (JObject)user["balance"];
            string key = (int)def["currency"] == 2 ? "premium" : "basic";
            if ((int)balance[key] < (int)def["price"]) throw new ApiError(1054, "PlayerRenameInsufficientFunds", "not enough to rename the player");
            balance[key] = (int)balance[key] - (int)def["price"];
            player["firstName"] = first;
            player["lastName"] = last;
            return balance.DeepClone();
        }
    }
}
