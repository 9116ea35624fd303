// Stand-in for the game's server API: per-user state in memory, seeded from seed.json, answering the client's methods.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ApiError : Exception
    {
        public int Code { get; private set; }
        public string Type { get; private set; }

        public ApiError(int code, string type, string message) : base(message)
        {
            Code = code;
            Type = type;
        }
    }

    public partial class Api
    {
        delegate JToken Method(JObject user, JObject args);

        readonly object gate = new object();
        readonly JObject seed;
        readonly JObject defs;
        readonly JObject registration;
        readonly List<JObject> users = new List<JObject>();
        readonly Dictionary<string, JObject> sessions = new Dictionary<string, JObject>();
        readonly Dictionary<string, Method> open = new Dictionary<string, Method>();
        readonly Dictionary<string, Method> withSession = new Dictionary<string, Method>();
        readonly Random random = new Random();
        long nextUserId, nextTeamId, nextPlayerId;

        public Api(string seedJson)
        {
            seed = (JObject)JToken.Parse(seedJson, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            defs = (JObject)seed["defs"];
            registration = (JObject)seed["registration"];
            social = (JObject)seed["social"];
            foreach (JObject u in seed["users"]) users.Add(u);
            nextUserId = users.Max(u => (long)u["user"]["userId"]) + 1;
            nextTeamId = users.Max(u => (long)u["team"]["teamId"]) + 1;
            nextPlayerId = users.SelectMany(u => u["roster"]["players"]).Max(p => (long)p["id"]) + 1;
            foreach (JObject u in users) UpdateAbilities(u);

            open["authenticateDevice"] = AuthenticateDevice;
            open["authenticateEmail"] = AuthenticateEmail;
            open["authenticatePlayGamesServices"] = AuthenticatePlayGamesServices;
            open["s/getRegistrationData"] = GetRegistrationData;
            open["register"] = Register;
            open["getSession"] = GetSession;
            withSession["getInitialData"] = GetInitialData;
            withSession["getProgressGoal"] = (u, a) => ProgressGoal(u);
            withSession["hasUncollectedAchievements"] = HasUncollectedAchievements;
            withSession["updateStoryProgress"] = UpdateStoryProgress;
            withSession["updateStoryProgressValues"] = UpdateStoryProgressValues;
            withSession["addDeviceToken"] = AddDeviceToken;
            withSession["bindEmail"] = BindEmail;
            withSession["grantLoyaltyBonus"] = GrantLoyaltyBonus;
            withSession["bindPlayGamesServices"] = BindPlayGamesServices;
            GameMethods();
            TeamMethods();
            StoreMethods();
            SocialMethods();
            PromptMethods();
            FriendlyMethods();
        }

        // Each area's methods, registered from the file of its own (ApiGame.cs, ApiTeam.cs, ...).
        partial void GameMethods();
        partial void TeamMethods();
        partial void StoreMethods();
        partial void SocialMethods();
        partial void PromptMethods();
        partial void FriendlyMethods();

        /// <summary>Answers one API call (method as it follows /rpc/) with the JSON envelope.</summary>
        public string Handle(string method, string body)
        {
            JObject envelope = new JObject();
            envelope["methodName"] = method.StartsWith("s/") ? method.Substring(2) : method;
            envelope["now"] = Now();
            try
            {
                JToken result;
                lock (gate) result = Dispatch(method, body);
                envelope["status"] = "ok";
                envelope["error"] = null;
                envelope["result"] = result;
            }
            catch (ApiError e)
            {
                envelope["status"] = "error";
                envelope["error"] = new JObject { { "code", e.Code }, { "message", e.Message }, { "type", e.Type } };
            }
            return envelope.ToString(Formatting.None);
        }

        JToken Dispatch(string method, string body)
        {
            if (string.IsNullOrWhiteSpace(body)) throw new ApiError(101, "MissingRequestBody", "missing request body");
            JObject args;
            try { args = JToken.Parse(body) as JObject; }
            catch (JsonException) { args = null; }
            if (args == null) throw new ApiError(102, "InvalidRequestBody", "invalid request body");

            Method m;
            if (open.TryGetValue(method, out m)) return m(null, args);
            if (!withSession.TryGetValue(method, out m)) throw new ApiError(100, "UnknownMethod", "unknown method");
            string sid = (string)args["sid"];
            if (string.IsNullOrEmpty(sid)) throw new ApiError(103, "MissingSessionId", "missing session id");
            JObject user;
            if (!sessions.TryGetValue(sid, out user)) throw new ApiError(1001, "SessionExpired", "session expired");
            return m(user, args);
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        static string Text(JObject args, string key)
        {
            return (string)args[key] ?? "";
        }

        JObject FindByDevice(string did)
        {
            return users.FirstOrDefault(u => u["devices"].Any(d => (string)d == did));
        }

        JObject FindByEmail(string email)
        {
            return email.Length == 0 ? null : users.FirstOrDefault(u => string.Equals((string)u["user"]["email"], email, StringComparison.OrdinalIgnoreCase));
        }

        JObject FindByPlayGames(string identifier)
        {
            return identifier.Length == 0 ? null : users.FirstOrDefault(u => (string)u["user"]["playGamesServicesIdentifier"] == identifier);
        }

        void BindDevice(JObject user, string did)
        {
            if (string.IsNullOrEmpty(did)) return;
            foreach (JObject u in users)
                foreach (JToken d in u["devices"].Where(d => (string)d == did).ToList()) d.Remove();
            ((JArray)user["devices"]).Add(did);
        }

        JToken AuthenticateDevice(JObject none, JObject args)
        {
            JObject user = FindByDevice(Text(args, "did"));
            if (user == null) throw new ApiError(1003, "UnknownDevice", "unknown device");
            return new JObject { { "uid", user["user"]["userGuid"] } };
        }

        JToken AuthenticateEmail(JObject none, JObject args)
        {
            JObject user = FindByEmail(Text(args, "email"));
            if (user == null || (string)user["pass"] != Text(args, "pass")) throw new ApiError(1007, "EmailPassAuthFailed", "email or password is wrong");
            BindDevice(user, Text(args, "did"));
            return new JObject { { "uid", user["user"]["userGuid"] } };
        }

        JToken AuthenticatePlayGamesServices(JObject none, JObject args)
        {
            JObject user = FindByPlayGames(Text(args, "identifier"));
            if (user == null) throw new ApiError(1102, "PlayGamesServicesAuthFailed", "unknown play games identifier");
            BindDevice(user, Text(args, "did"));
            return new JObject { { "uid", user["user"]["userGuid"] } };
        }

        JToken GetSession(JObject none, JObject args)
        {
            string uid = Text(args, "uid");
            JObject user = users.FirstOrDefault(u => (string)u["user"]["userGuid"] == uid);
            if (user == null) throw new ApiError(1004, "UnknownUser", "unknown user");
            string did = Text(args, "did");
            if (did.Length > 0 && !user["devices"].Any(d => (string)d == did)) BindDevice(user, did);
            string sid = Guid.NewGuid().ToString("N");
            sessions[sid] = user;
            return new JObject { { "sid", sid } };
        }

        JToken GetRegistrationData(JObject none, JObject args)
        {
            return new JObject
            {
                { "teamName", registration["teamName"] },
                { "teamLocation", registration["teamLocation"] },
                { "logoSku", registration["logoSku"] },
                { "teamLogoDefs", defs["teamLogoDefs"].DeepClone() },
                { "mlbPlayers", defs["mlbPlayers"].DeepClone() }
            };
        }

        // Creates a user and team from the registration template; the chosen MLB player starts at his position.
        JToken Register(JObject none, JObject args)
        {
            string name = Text(args, "teamName").Trim(), location = Text(args, "teamLocation").Trim(), logoSku = Text(args, "logoSku");
            if (name.Length == 0 || location.Length == 0) throw new ApiError(102, "InvalidRequestBody", "team name and location are required");
            if (!defs["teamLogoDefs"].Any(d => (string)d["sku"] == logoSku)) throw new ApiError(1056, "LogoDefNotFound", "unknown logo " + logoSku);
            JToken mlb = defs["mlbPlayers"].FirstOrDefault(p => (string)p["id"] == Text(args, "startingMLBPlayer"));
            if (mlb == null) throw new ApiError(1025, "InvalidPlayer", "unknown player " + Text(args, "startingMLBPlayer"));

            long teamId = nextTeamId++, userId = nextUserId++;
            JArray slots;
            JObject roster = TemplateRoster(teamId, out slots);
            JObject star = MlbPlayer((JObject)mlb, nextPlayerId++, teamId);
            ((JArray)roster["players"]).Add(star);
            JToken starter = roster["players"].FirstOrDefault(p => (long)p["id"] != (long)star["id"] && (string)p["primaryPosition"] == (string)star["primaryPosition"]
                && roster["fieldingLineup"].Any(i => (long)i == (long)p["id"]));
            if ((int)star["role"] == 1) ((JArray)slots[0]["relieverIds"]).Add(star["id"]);
            else if (starter == null) ((JArray)roster["bench"]).Add(star["id"]);
            else
            {
                foreach (string list in new[] { "battingLineup", "fieldingLineup" })
                {
                    JArray order = (JArray)roster[list];
                    for (int i = 0; i < order.Count; i++) if ((long)order[i] == (long)starter["id"]) order[i] = star["id"];
                }
                ((JArray)roster["bench"]).Add(starter["id"]);
            }

            JObject balance = (JObject)registration["balance"].DeepClone();
            balance["currentInventorySize"] = roster["players"].Count();
            JObject user = new JObject
            {
                { "devices", new JArray() },
                { "user", new JObject {
                    { "userId", userId }, { "userGuid", Guid.NewGuid().ToString() }, { "email", null }, { "tutorialState", 2 },
                    { "storyProgress", new JObject() }, { "isLoyaltyRewardGranted", false }, { "referralCode", new string(Enumerable.Range(0, 12).Select(i => (char)('A' + random.Next(26))).ToArray()) },
                    { "invitesSent", 0 }, { "referralsCompleted", 0 }, { "referralsCollected", 0 }, { "userType", 1 },
                    { "clubhouseMemberId", 0 }, { "isQuickGameUnlocked", false }, { "vipLevel", 1 }, { "vipLevelProgress", 0 } } },
                { "created", Now() },
                { "balance", balance },
                { "team", new JObject {
                    { "teamId", teamId }, { "name", name }, { "location", location }, { "logoSku", logoSku }, { "level", (int)registration["teamLevel"] },
                    { "levelFraction", 0.0 }, { "primaryColor", Text(args, "primaryColor") }, { "secondaryColor", Text(args, "secondaryColor") },
                    { "xpTotal", 0 }, { "xpEarnedThisLevel", 0 }, { "xpTotalThisLevel", 1000 },
                    { "stats", new JObject { { "wins", 0 }, { "losses", 0 }, { "gamesPlayed", 0 } } },
                    { "isBattingBoosted", false }, { "isPitchingBoosted", false } } },
                { "roster", roster },
                { "pitcherSlots", slots },
                { "teamLogos", new JArray(registration["teamLogos"].Select(t => t.DeepClone())) },
                { "trainingCards", new JArray() },
                { "achievementsProgress", new JArray() },
                { "vipStatus", new JObject { { "level", 1 }, { "points", 0 } } },
                { "progressGoalValue", 0 }
            };
            if (!user["teamLogos"].Any(t => (string)t["sku"] == logoSku)) ((JArray)user["teamLogos"]).Add(new JObject { { "sku", logoSku } });
            UpdateAbilities(user);
            users.Add(user);
            BindDevice(user, Text(args, "did"));
            return new JObject { { "userId", userId }, { "userGuid", user["user"]["userGuid"] }, { "players", roster["players"].DeepClone() } };
        }

        // The registration roster and pitcher slots for a new team, with players of ids of their own.
        JObject TemplateRoster(long teamId, out JArray slots)
        {
            JObject roster = (JObject)registration["roster"].DeepClone();
            slots = (JArray)registration["pitcherSlots"].DeepClone();
            Dictionary<long, long> ids = new Dictionary<long, long>();
            foreach (JObject p in roster["players"])
            {
                ids[(long)p["id"]] = nextPlayerId;
                p["id"] = nextPlayerId++;
                p["teamId"] = teamId;
                p["battingStats"]["playerId"] = p["id"];
            }
            foreach (string list in new[] { "battingLineup", "fieldingLineup", "bench" }) Remap((JArray)roster[list], ids);
            foreach (JObject slot in slots)
            {
                if (slot["starterId"].Type != JTokenType.Null) slot["starterId"] = ids[(long)slot["starterId"]];
                Remap((JArray)slot["relieverIds"], ids);
            }
            return roster;
        }

        // Takes a price in basic (1) or premium (2) currency from the balance, or refuses it.
        static void Charge(JObject user, int price, int currency)
        {
            JObject balance = (JObject)user["balance"];
            string key = currency == 1 ? "basic" : currency == 2 ? "premium" : null;
            if (key == null) throw new ApiError(1009, "StoreItemNotFound", "not sold for game currency");
            if ((long)balance[key] < price)
            {
                if (currency == 1) throw new ApiError(1018, "BasicCurrencyInsufficientFunds", "not enough coins");
                throw new ApiError(1019, "PremiumCurrencyInsufficientFunds", "not enough credits");
            }
            balance[key] = (long)balance[key] - price;
        }

        static void Remap(JArray list, Dictionary<long, long> ids)
        {
            for (int i = 0; i < list.Count; i++) list[i] = ids[(long)list[i]];
        }

        JObject MlbPlayer(JObject t, long id, long teamId)
        {
            string position = (string)t["primaryPosition"];
            int specialization = position == "Pitcher" ? 1 : position == "Catcher" ? 3 : position.EndsWith("Field") ? 5 : 4;
            JObject p = new JObject
            {
                { "id", id }, { "teamId", teamId }, { "role", t["role"] }, { "specialization", specialization }, { "rank", t["rank"] },
                { "playerType", t["playerType"] }, { "primaryPosition", position }, { "backupPosition", "None" },
                { "jerseyNumber", t["jerseyNumber"] }, { "firstName", t["firstName"] }, { "lastName", t["lastName"] },
                { "skinTone", random.Next(1, 7) }, { "hairType", random.Next(0, 4) }, { "facialHairType", random.Next(0, 6) },
                { "hairColor", random.Next(1, 6) }, { "battingHandedness", random.Next(1, 4) }, { "throwingHandedness", random.Next(1, 3) },
                { "streakState", 0 }, { "skills", new JObject() }, { "combineValue", 50 }, { "combineCost", 500 },
                { "battingStats", new JObject { { "playerId", id } } }, { "pitchingStats", new JObject() }
            };
            foreach (string a in new[] { "battingVision", "battingPower", "battingLuck", "pitchingFocus", "pitchingSpeed", "pitchingMojo" }) p[a] = t[a];
            // An ability's training level is its value; the points to the next level come from the defs' curve.
            foreach (string a in new[] { "BattingVision", "BattingPower", "BattingLuck", "PitchingFocus", "PitchingSpeed", "PitchingMojo" })
            {
                p[LevelKey(a) + "Level"] = t[RawKey(a)];
                p[LevelKey(a) + "Points"] = 0;
                p[LevelKey(a) + "PointsToLevel"] = (int)Curve(defs["settings"]["trainingPointsPerLevel"], (int)t[RawKey(a)]);
            }
            return p;
        }

        // Team abilities and rating from the current lineup: batting = lineup average, bench = bench average, pitching = starter.
        static void UpdateAbilities(JObject user)
        {
            JObject roster = (JObject)user["roster"];
            Dictionary<long, JToken> players = roster["players"].ToDictionary(p => (long)p["id"]);
            Func<JToken, int> bat = p => ((int)p["battingVision"] + (int)p["battingPower"] + (int)p["battingLuck"]) / 3;
            Func<JToken, int> pitch = p => ((int)p["pitchingFocus"] + (int)p["pitchingSpeed"] + (int)p["pitchingMojo"]) / 3;
            List<JToken> lineup = roster["battingLineup"].Select(i => players[(long)i]).Where(p => (int)p["role"] == 2).ToList();
            List<JToken> bench = roster["bench"].Select(i => players[(long)i]).ToList();
            JToken starter = players[(long)roster["fieldingLineup"][0]];
            JObject team = (JObject)user["team"];
            team["battingAbility"] = lineup.Count == 0 ? 0 : (int)lineup.Average(bat);
            team["benchAbility"] = bench.Count == 0 ? 0 : (int)bench.Average(bat);
            team["pitchingAbility"] = pitch(starter);
            team["rating"] = (int)team["battingAbility"] * 2 + (int)team["benchAbility"] + (int)team["pitchingAbility"] * 2;
        }

        JToken GetInitialData(JObject user, JObject args)
        {
            JObject r = new JObject();
            foreach (JProperty p in defs.Properties()) r[p.Name] = p.Value.DeepClone();
            r["user"] = UserResult(user);
            foreach (string key in new[] { "balance", "team", "roster", "pitcherSlots", "teamLogos", "trainingCards", "achievementsProgress", "vipStatus" })
                r[key] = user[key].DeepClone();
            DateTime tomorrow = DateTime.UtcNow.Date.AddDays(1);
            r["progressGoal"] = ProgressGoal(user);
            r["loginBonus"] = new JObject { { "eligible", false }, { "rewardIndex", 0 }, { "nextEligible", tomorrow.ToString("yyyy-MM-ddTHH:mm:ssZ") } };
            r["friendsData"] = new JObject
            {
                { "friends", new JArray() }, { "referralsCompleted", user["user"]["referralsCompleted"] }, { "referralsCollected", user["user"]["referralsCollected"] },
                { "friendCollectAvailable", false }, { "pendingFriendlyGames", 0 }, { "friendlyWins", 0 }, { "friendlyLosses", 0 }
            };
            r["leagueEvent"] = null;
            r["leagueGroup"] = null;
            r["leagueMember"] = null;
            r["clubhouseMember"] = null;
            r["resumableGameId"] = user["game"] is JObject ? user["game"]["interactiveState"]["id"] : null;
            r["vipRewards"] = new JArray();
            r["loginPrompt"] = null;
            r["leagueCollectAvailable"] = false;
            r["leaderboardCollectAvailable"] = false;
            r["friendCollectAvailable"] = false;
            r["clubhouseActionRequired"] = false;
            r["pendingFriendlyGames"] = PendingFriendlyGames(user);
            return r;
        }

        // The user as UserResult: createdOnDelta from the creation time where one is kept.
        JObject UserResult(JObject user)
        {
            JObject r = (JObject)user["user"].DeepClone();
            if (user["created"] != null) r["createdOnDelta"] = (long)user["created"] - Now();
            return r;
        }

        // A daily goal on the defs' statistic: runs from today's UTC midnight to the next one.
        JToken ProgressGoal(JObject user)
        {
            long now = Now();
            long start = new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero).ToUnixTimeMilliseconds();
            JObject goal = (JObject)defs["progressGoal"].DeepClone();
            goal["startsOnDelta"] = start - now;
            goal["endsOnDelta"] = start + 86400000L - now;
            goal["value"] = user["progressGoalValue"];
            return goal;
        }

        JToken HasUncollectedAchievements(JObject user, JObject args)
        {
            bool any = user["achievementsProgress"].Any(a => (int)a["levelAchieved"] > (int)a["levelClaimed"]);
            return new JObject { { "hasUncollectedAchievements", any } };
        }

        JToken UpdateStoryProgress(JObject user, JObject args)
        {
            string key = Text(args, "key");
            if (key.Length == 0) throw new ApiError(102, "InvalidRequestBody", "key is required");
            user["user"]["storyProgress"][key] = (string)args["value"];
            return new JObject { { "key", key }, { "value", user["user"]["storyProgress"][key] } };
        }

        JToken UpdateStoryProgressValues(JObject user, JObject args)
        {
            JObject values = args["values"] as JObject;
            if (values == null) throw new ApiError(102, "InvalidRequestBody", "values are required");
            foreach (JProperty p in values.Properties()) user["user"]["storyProgress"][p.Name] = (string)p.Value;
            return new JObject { { "values", values.DeepClone() } };
        }

        JToken AddDeviceToken(JObject user, JObject args)
        {
            user["deviceToken"] = Text(args, "deviceToken");
            return new JObject { { "allowBatterControlCost", 0 }, { "balance", user["balance"].DeepClone() } };
        }

        // Credits a defs reward's currency items to the balance; answers the itemContainer showing them (not a pack: subContainers null).
        JObject GrantReward(JObject user, JToken items)
        {
            JToken other = items.FirstOrDefault(i => (int)i["itemType"] != 1 && (int)i["itemType"] != 2);
            if (other != null) throw new ApiError(100, "UncaughtException", "reward item type " + other["itemType"] + " is not supported");
            JObject balance = (JObject)user["balance"];
            foreach (JToken item in items)
            {
                string key = (int)item["itemType"] == 1 ? "basic" : "premium";
                balance[key] = (long)balance[key] + (long)item["quantity"];
            }
            return new JObject { { "displayItems", new JArray(items.Select(i => i.DeepClone())) }, { "subContainers", null } };
        }

        // Binds email and password to a user that has none (authenticateEmail then finds it); the bind earns defs' bindEmailReward.
        JToken BindEmail(JObject user, JObject args)
        {
            string email = Text(args, "email").Trim(), pass = Text(args, "pass");
            if (!string.IsNullOrEmpty((string)user["user"]["email"])) throw new ApiError(1251, "EmailAlreadyBound", "an email is already bound to this user");
            if (!email.Contains("@")) throw new ApiError(1081, "InvalidEmail", "invalid email");
            if (pass.Length < 8) throw new ApiError(1082, "InvalidPassword", "password must have at least 8 characters");
            if (FindByEmail(email) != null) throw new ApiError(1055, "EmailAlreadyRegistered", "email already registered");
            user["user"]["email"] = email;
            user["pass"] = pass;
            JObject container = GrantReward(user, defs["bindEmailReward"]["items"]);
            return new JObject { { "itemContainer", container }, { "balance", user["balance"].DeepClone() } };
        }

        // Once per user: keeps the email given and credits defs' loyaltyReward.
        JToken GrantLoyaltyBonus(JObject user, JObject args)
        {
            string email = Text(args, "email").Trim();
            if ((bool?)user["user"]["isLoyaltyRewardGranted"] == true) throw new ApiError(1086, "LoyaltyRewardAlreadyGranted", "loyalty reward already granted");
            if (email.Length == 0) throw new ApiError(1081, "InvalidEmail", "email is required");
            user["user"]["isLoyaltyRewardGranted"] = true;
            user["loyaltyEmail"] = email;
            JObject container = GrantReward(user, defs["loyaltyReward"]["items"]);
            return new JObject { { "itemContainer", container }, { "balance", user["balance"].DeepClone() } };
        }

        // Binds a Play Games identifier to the user (authenticatePlayGamesServices then finds it); one user per identifier.
        JToken BindPlayGamesServices(JObject user, JObject args)
        {
            string identifier = Text(args, "identifier");
            if (identifier.Length == 0) throw new ApiError(102, "InvalidRequestBody", "identifier is required");
            JObject owner = FindByPlayGames(identifier);
            if (owner != null && owner != user) throw new ApiError(1101, "PlayGamesServicesIdentifierAlreadyRegistered", "identifier bound to another user");
            user["user"]["playGamesServicesIdentifier"] = identifier;
            return UserResult(user);
        }
    }
}
