/*
 * Starts the Adjust SDK from the environment config and sends tracked events to it. Each event id
 * is mapped to a token through the configured event list, and events without a token are dropped.
 * Purchases are tracked only for store items whose type maps to a purchase event, with revenue and
 * currency attached, and a user id is added as a callback parameter when one is set.
 */
using com.adjust.sdk;

public static class AdjustLogic
{
    public static void Init()
    {
        EnvironmentConfig.AdjustConfig adjustConfig = EnvironmentConfig.instance.adjust;
        // A missing config and an empty app token are logged as errors, while a disabled config
        // returns quietly; in each case Adjust.start is not called.
        if (adjustConfig == null)
        {
            UnityEngine.Debug.LogError("Missing config for Adjust.");
            return;
        }

        if (!adjustConfig.enabled)
        {
            return;
        }

        if (string.IsNullOrEmpty(adjustConfig.appToken))
        {
            UnityEngine.Debug.LogError("Adjust config has invalid appToken.");
            return;
        }
        
        AdjustConfig config = new AdjustConfig(adjustConfig.appToken, adjustConfig.environment);

        config.setLogLevel(adjustConfig.logLevel);
        config.setEventBufferingEnabled(adjustConfig.enableEventBuffering);

        Adjust.start(config);
    }

    public static void TrackRegistration(long userId)
    {
        TrackEvent(new EventData(AdjustEventId.Registration) { userId = userId });
    }

    public static void TrackPurchase(string productIdentifier, double revenue, string currencyCode)
    {
        // lookup purchase event
        AdjustEventId eventId = GetPurchaseEventId(productIdentifier);
        // Purchases whose sku is unknown or whose item type has no purchase event are not sent.
        if (eventId == AdjustEventId.None)
        {
            return;
        }
        
        // track as a purchase event
        TrackEvent(new EventData(eventId) {
            revenue = revenue,
            currency = currencyCode,
            userId = ApplicationSession.Instance.activeUser.userId
        });
    }

    private static AdjustEventId GetPurchaseEventId(string productIdentifier)
    {
        // Looks the sku up among the session's store items; only premium currency packages and
        // bundles map to an event id, every other type yields None.
        var itemResult = ApplicationSession.Instance.storeItems.Find((Baseball.DAO.Results.StoreItemResult s) => s.sku == productIdentifier);
        if (itemResult == null)
        {
            UnityEngine.Debug.LogError("Could not find store item with sku: " + productIdentifier);
            return AdjustEventId.None;
        }
        
        // for now, just track as either a credit purchase or a starter pack purchase event
        switch (itemResult.itemType)
        {
            case ItemType.PremiumCurrencyPackage:
                return AdjustEventId.CreditPurchase;
            case ItemType.Bundle:
                return AdjustEventId.BundlePurchase;
            default:
                UnityEngine.Debug.LogWarning(string.Format("Product {0} has unexpected item type {1}.", productIdentifier, itemResult.itemType));
                return AdjustEventId.None;
        }
    }

    public static void TrackEvent(AdjustEventId eventId)
    {
        TrackEvent(new EventData(eventId));
    }

    private static void TrackEvent(EventData d)
    {
        // lookup token
        string token = GetToken(d.id);
        if (string.IsNullOrEmpty(token))
        {
            return;
        }
        
        UnityEngine.Debug.Log(string.Format("Adjust.trackEvent({0}, {1}, {2}, {3})", token, d.revenue.ToString(), d.currency, d.userId.ToString()));

        // initialize event
        AdjustEvent eventData = new AdjustEvent(token);

        // append revenue, if needed
        if (d.revenue.HasValue && !string.IsNullOrEmpty(d.currency))
        {
            eventData.setRevenue(d.revenue.Value, d.currency);
        }

        // append user id, if needed
        if (d.userId.HasValue && d.userId != 0)
        {
            eventData.addCallbackParameter(kCallbackUserId, d.userId.ToString());
        }

        // track event
        Adjust.trackEvent(eventData);
    }

    private static string GetToken(AdjustEventId id)
    {
        // verify that we have valid settings
        EnvironmentConfig.AdjustConfig settings = EnvironmentConfig.instance.adjust;
        // A missing or disabled Adjust config yields no token without logging, so events are
        // skipped silently.
        if (settings == null || !settings.enabled)
        {
            return null;
        }

        // locate the event config
        foreach (EnvironmentConfig.AdjustConfig.EventConfig aConfig in settings.events)
        {
            // found the event?
            if (aConfig.id == id)
            {
                // event specified a token
                if (!string.IsNullOrEmpty(aConfig.token))
                {
                    return aConfig.token;
                }

                // event supplied no token
                break;
            }
        }

        // Reached both when no event config has this id and when the first matching one has an
        // empty token, since the loop stops at the first match.
        UnityEngine.Debug.LogError("Could not find token for Adjust event: " + id);
        return null;
    }

    /// <summary>
    /// Holds one event's id plus optional revenue, currency and user id; unset values leave the
    /// matching Adjust field out.
    /// </summary>
    private class EventData
    {
        public AdjustEventId id;
        public double? revenue;
        public string currency;
        public long? userId;

        public EventData(AdjustEventId id)
        {
            this.id = id;
        }
    }

    // CONSTANTS

    private const string kCallbackUserId = "torrifenUserId";
}
