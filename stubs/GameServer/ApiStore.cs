// Stand-in for the game server's store and currency methods: packs, bundles, player packs, coins, receipts, login bonus, VIP perks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Api
    {
        partial void StoreMethods()
        {
            withSession["purchasePack"] = PurchasePack;
            withSession["purchaseBundle"] = PurchaseBundle;
            withSession["getPositionalPlayerPackDefs"] = GetPositionalPlayerPackDefs;
            withSession["purchasePositionalPlayerPack"] = PurchasePositionalPlayerPack;
            withSession["purchaseBasicCurrency"] = PurchaseBasicCurrency;
            withSession["settleGooglePurchase"] = SettleGooglePurchase;
            withSession["claimDailyLoginBonus"] = ClaimDailyLoginBonus;
            withSession["claimVipBonus"] = ClaimVipBonus;
            withSession["getBalance"] = (u, a) => u["balance"].DeepClone();
            // The initial data carries the user's own login bonus and VIP perks where the user has them.
            Method initialData = withSession["getInitialData"];
            withSession["getInitialData"] = (u, a) =>
            {
                JObject r = (JObject)initialData(u, a);
                if (u["loginBonus"] != null) r["loginBonus"] = LoginBonus(u);
                if (u["vipRewards"] != null) r["vipRewards"] = u["vipRewards"].DeepClone();
                return r;
            };
        }

        JObject Def(string list, JObject args, int code, string type)
        {
            string sku = Text(args, "sku");
            JObject def = (JObject)defs[list].FirstOrDefault(d => (string)d["sku"] == sku);
            if (def == null) throw new ApiError(code, type, "unknown sku " + sku);
            return def;
        }

        // A pack of its def's quantity of items, each drawn at random from the pools: players join the roster, cards the hand.
        JToken PurchasePack(JObject user, JObject args)
        {
            JObject pack = Def("packDefs", args, 1061, "InvalidPack");
            Charge(user, (int)pack["price"], (int)pack["currency"]);
            JArray pool = new JArray(defs["packPools"]["players"].Concat(defs["packPools"]["trainingCards"]));
            JArray items = new JArray(), players = new JArray(), cards = new JArray();
            for (int i = 0; i < (int)pack["quantity"]; i++)
            {
                JObject drawn = (JObject)pool[random.Next(pool.Count)];
                if (drawn["tier"] == null)
                {
                    JObject player = NewPlayer(user, drawn);
                    players.Add(player);
                    items.Add(Item(13, (string)player["firstName"] + " " + player["lastName"], (string)drawn["id"]));
                }
                else
                {
                    JObject card = new JObject { { "id", nextPlayerId++ }, { "tier", drawn["tier"] }, { "attribute", drawn["attribute"] }, { "value", drawn["value"] } };
                    ((JArray)user["trainingCards"]).Add(card);
                    cards.Add(card.DeepClone());
                    items.Add(Item(14, "Training Card", "card." + drawn["tier"]));
                }
            }
            JObject container = new JObject { { "displayItems", items }, { "players", players }, { "trainingCards", cards }, { "subContainers", null } };
            return new JObject { { "balance", user["balance"].DeepClone() }, { "itemContainer", container } };
        }

        static JObject Item(int itemType, string displayName, string sku, int quantity = 1)
        {
            return new JObject { { "itemType", itemType }, { "quantity", quantity }, { "displayName", displayName }, { "description", "" }, { "assetUrl", "" }, { "sku", sku }, { "context", "" } };
        }

        // A new player from a pool template on the user's roster (not in the lineup); counts towards the inventory.
        JObject NewPlayer(JObject user, JObject template)
        {
            JObject player = MlbPlayer(template, nextPlayerId++, (long)user["team"]["teamId"]);
            ((JArray)user["roster"]["players"]).Add(player);
            user["balance"]["currentInventorySize"] = user["roster"]["players"].Count();
            return (JObject)player.DeepClone();
        }

        // A bundle bought with game currency: its items credited, its purchase counted against the limit.
        JToken PurchaseBundle(JObject user, JObject args)
        {
            JObject bundle = Def("bundleDefs", args, 1059, "InvalidBundle");
            string sku = (string)bundle["sku"];
            JObject bought = (JObject)(user["bundlesPurchased"] ?? (user["bundlesPurchased"] = new JObject()));
            int purchased = (int?)bought[sku] ?? 0;
            if (bundle["purchaseLimit"].Type != JTokenType.Null && purchased >= (int)bundle["purchaseLimit"])
                throw new ApiError(1085, "BundleNoLongerAvailable", "bundle no longer available");
            Charge(user, (int)bundle["price"], (int)bundle["currency"]);
            bought[sku] = purchased + 1;
            JObject container = GrantReward(user, bundle["items"]);
            return new JObject
            {
                { "itemType", 11 }, { "sku", sku }, { "balance", user["balance"].DeepClone() }, { "itemContainer", container },
                { "purchased", purchased + 1 }, { "vipStatus", user["vipStatus"].DeepClone() }, { "currencyDefs", defs["currencyDefs"].DeepClone() },
                { "user", UserResult(user) }, { "pitcherSlotSettings", defs["pitcherSlotSettings"].DeepClone() }, { "displayName", bundle["displayName"] }
            };
        }

        // Today's player packs (UTC day): each sku once a day.
        JArray PurchasedToday(JObject user)
        {
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if ((string)user["playerPacksDay"] != today)
            {
                user["playerPacksDay"] = today;
                user["playerPacksPurchased"] = new JArray();
            }
            return (JArray)user["playerPacksPurchased"];
        }

        JToken GetPositionalPlayerPackDefs(JObject user, JObject args)
        {
            long midnight = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1), TimeSpan.Zero).ToUnixTimeMilliseconds();
            return new JObject
            {
                { "defs", defs["positionalPlayerPackDefs"].DeepClone() }, { "expiresOnDelta", midnight - Now() },
                { "purchasedSkus", PurchasedToday(user).DeepClone() }
            };
        }

        // A player of the pack's rank at its position, drawn from the pool's players for that position.
        JToken PurchasePositionalPlayerPack(JObject user, JObject args)
        {
            JObject pack = Def("positionalPlayerPackDefs", args, 1118, "InvalidPositionalPlayerSku");
            JArray purchased = PurchasedToday(user);
            if (purchased.Any(s => (string)s == (string)pack["sku"])) throw new ApiError(1119, "PositionalPlayerPackAlreadyOwned", "already bought today");
            Charge(user, (int)pack["price"], (int)pack["currency"]);
            List<JToken> fits = defs["packPools"]["players"].Where(p => (string)p["primaryPosition"] == (string)pack["position"]).ToList();
            JObject template = (JObject)fits[random.Next(fits.Count)].DeepClone();
            template["rank"] = pack["rank"];
            purchased.Add(pack["sku"]);
            return new JObject
            {
                { "players", new JArray(NewPlayer(user, template)) }, { "balance", user["balance"].DeepClone() }, { "purchasedSkus", purchased.DeepClone() }
            };
        }

        // Credits become coins at the currency def's rate.
        JToken PurchaseBasicCurrency(JObject user, JObject args)
        {
            JObject def = Def("currencyDefs", args, 1008, "CurrencyPackageNotFound");
            if ((int)def["valueCurrency"] != 1) throw new ApiError(1008, "CurrencyPackageNotFound", "not a coin package");
            Charge(user, (int)def["price"], (int)def["currency"]);
            user["balance"]["basic"] = (long)user["balance"]["basic"] + (long)def["quantity"];
            return user["balance"].DeepClone();
        }

        // This stand-in cannot check a store receipt's signature, so it refuses every receipt as one that fails the check.
        JToken SettleGooglePurchase(JObject user, JObject args)
        {
            throw new ApiError(1104, "InvalidGooglePurchaseData", "the purchase receipt could not be verified");
        }

        // The user's login bonus with eligibility as of now.
        JObject LoginBonus(JObject user)
        {
            JObject bonus = (JObject)user["loginBonus"].DeepClone();
            bonus["eligible"] = DateTimeOffset.Parse((string)bonus["nextEligible"], CultureInfo.InvariantCulture) <= DateTimeOffset.UtcNow;
            return bonus;
        }

        // Today's reward of the daily list, then the next one from the start of the user's next local day.
        JToken ClaimDailyLoginBonus(JObject user, JObject args)
        {
            if (user["loginBonus"] == null || !(bool)LoginBonus(user)["eligible"]) throw new ApiError(1120, "DailyLoginBonusAlreadyClaimed", "already claimed today");
            JArray rewards = (JArray)defs["settings"]["dailyLoginRewards"]["items"];
            JObject bonus = (JObject)user["loginBonus"];
            int index = (int)bonus["rewardIndex"];
            JObject container = GrantReward(user, new JArray(rewards[index].DeepClone()));
            DateTimeOffset local;
            if (!DateTimeOffset.TryParse(Text(args, "localTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out local)) local = DateTimeOffset.UtcNow;
            DateTimeOffset next = new DateTimeOffset(local.Date.AddDays(1), local.Offset);
            bonus["rewardIndex"] = (index + 1) % rewards.Count;
            bonus["nextEligible"] = next.ToString("o", CultureInfo.InvariantCulture);
            return new JObject { { "balance", user["balance"].DeepClone() }, { "itemContainer", container }, { "nextEligible", bonus["nextEligible"] } };
        }

        // The VIP perks due, credited once.
        JToken ClaimVipBonus(JObject user, JObject args)
        {
            JArray due = user["vipRewards"] as JArray;
            if (due == null || due.Count == 0) throw new ApiError(1235, "VipBonusNotEligibleForReward", "no VIP perks due");
            JObject container = GrantReward(user, due);
            user["vipRewards"] = new JArray();
            return new JObject { { "balance", user["balance"].DeepClone() }, { "itemContainer", container } };
        }
    }
}
