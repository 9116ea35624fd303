// Stand-in for the game server's prompts: the user's system message and login prompt in the initial data, and
// inventory space bought with credits.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Api
    {
        partial void PromptMethods()
        {
            withSession["purchaseMaxInventorySizeIncrease"] = PurchaseMaxInventorySizeIncrease;
            // The initial data carries the user's system message in its settings, and the user's login prompt once.
            Method initialData = withSession["getInitialData"];
            withSession["getInitialData"] = (u, a) =>
            {
                JObject r = (JObject)initialData(u, a);
                if (u["systemMessage"] != null) r["settings"]["systemMessage"] = u["systemMessage"].DeepClone();
                if (u["loginPrompt"] != null)
                {
                    r["loginPrompt"] = u["loginPrompt"].DeepClone();
                    u.Remove("loginPrompt");
                }
                return r;
            };
        }

        // Raises the roster's capacity by the settings' step (up to the cap) for the balance's price in credits.
        JToken PurchaseMaxInventorySizeIncrease(JObject user, JObject args)
        {
            JObject balance = (JObject)user["balance"];
            JObject settings = (JObject)defs["settings"];
            if ((int)balance["maxInventorySize"] >= (int)settings["inventoryCap"]) throw new ApiError(1080, "InventoryCap", "inventory already at its cap");
            Charge(user, (int)balance["inventoryIncreasePrice"], 2);
            balance["maxInventorySize"] = Math.Min((int)settings["inventoryCap"], (int)balance["maxInventorySize"] + (int)settings["inventoryStepSize"]);
            return balance.DeepClone();
        }
    }
}
