using System;
using System.Collections.Generic;

public class AdViewLimitLogic
{
    public AdViewLimitLogic()
    {
    }

    public static bool ShouldShowAd(string id)
    {
        // Ids without a limit config never show an ad.
        AppConfigVars.Advertisement.AdViewLimit limitConfig = GetLimitConfig(id);
        if (limitConfig == null)
        {
            return false;
        }
        
        // Check to show ad for review account
        if (UserLogic.CurrentUserResult.userType == UserType.Review)
        {
            Log("Forcing an ad for a review account");
            return true;
        }

        // Check if this user is in the "no ads" test group
        if (ExperimentLogic.NoAds)
        {
            Log("User is part of a test group to not see ads");
            return false;
        }

        // load user's play data
        AdViewLimitData data = LoadData(limitConfig);

        // check install time
        DateTime now = DateTime.UtcNow;
        DateTime? installTime = ApplicationLogic.GetInstallTime;
        // No ad until installPeriod has elapsed since the first recorded install. If no install
        // time is recorded, this check is skipped.
        if (installTime.HasValue && now < (installTime.Value + limitConfig.installPeriod))
        {
            Log("Skipping ad: still in install period: " + id);
            return false;
        }

        // check skips
        if (data.skips > 0)
        {
            Log(string.Format("Skipping ad: {0} skips remaining: {1}", data.skips, id));
            return false;
        }

        // if no count is specified, no ad view limit is placed
        if (limitConfig.count > 0)
        {
            // count views in the admin set period ending now
            int viewsInPeriod = data.GetNumViewsInRange(now.Subtract(limitConfig.period), now);

            if (viewsInPeriod >= limitConfig.count)
            {
                Log("Skipping ad: player has exceeded videos per period: " + id);
                return false;
            }
        }
        
        // if the player made it to this point, we should allow the video
        Log("Allowing ad view:" + id);
        return true;
    }

    /// <summary>
    /// Returns the progress entry to persist rather than saving it. Callers must store it for the
    /// view to count.
    /// </summary>
    public static Dictionary<string, string> AdShownProgress(string id)
    {
        AppConfigVars.Advertisement.AdViewLimit limitConfig = GetLimitConfig(id);
        if (limitConfig == null)
        {
            return null;
        }

        // load user's play data
        AdViewLimitData data = LoadData(limitConfig);
        
        // add the current date and remove the oldest view if needed
        data.AddView(DateTime.UtcNow, limitConfig.count);

        // set skip value to the config value after having _shown_ the ad
        data.skips = limitConfig.skip;

        // package up data
        Dictionary<string, string> progress = new Dictionary<string, string>();
        progress.Add(StoryProgressKeys.GetAdViewLimitDataViews(limitConfig.id), data.Encode());
        return progress;
    }

    public static Dictionary<string, string> AdSkippedProgress(string id)
    {
        AppConfigVars.Advertisement.AdViewLimit limitConfig = GetLimitConfig(id);
        if (limitConfig == null)
        {
            return null;
        }

        // Decrements only while positive, so skips never go below zero.
        AdViewLimitData data = LoadData(limitConfig);

        // skips must reach 0 before playing a video
        if (data.skips > 0)
        {
            data.skips--;
        }

        // package up data
        Dictionary<string, string> progress = new Dictionary<string, string>();
        progress.Add(StoryProgressKeys.GetAdViewLimitDataViews(limitConfig.id), data.Encode());
        return progress;
    }

    // HELPERS

    private static AppConfigVars.Advertisement.AdViewLimit GetLimitConfig(string id)
    {
        // locate the limit config for this id
        foreach (AppConfigVars.Advertisement.AdViewLimit aLimit in AdViewLimits)
        {
            if (id == aLimit.id)
            {
                return aLimit;
            }
        }

        return null;
    }

    private static AdViewLimitData LoadData(AppConfigVars.Advertisement.AdViewLimit config)
    {
        // Missing or undecodable data falls back to fresh data that starts with installSkip skips.
        AdViewLimitData data = null;

        // load from user's progress
        string views_key = StoryProgressKeys.GetAdViewLimitDataViews(config.id);
        string encoded = StoryProgressHelper.GetString(views_key, null);

        // decode
        data = AdViewLimitData.Decode(encoded);
        if (data == null)
        {
            // initialize
            data = new AdViewLimitData();
            data.views = new List<DateTime>();
            data.skips = config.installSkip;
        }

        return data;
    }

    /// <summary>
    /// Intentionally empty. Logging calls compile but produce no output.
    /// </summary>
    private static void Log(string s)
    {
    }

    // PROPERTIES

    private static AppConfigVars.Advertisement.AdViewLimit[] AdViewLimits
    {
        get
        {
            return AppConfigRepository.instance.AppConfigVars.advertisement.adViewLimits;
        }
    }

    private class AdViewLimitData
    {
        public List<DateTime> views;
        public int skips;

        public AdViewLimitData()
        {
        }

        // Stuff a new view into the array, popping off the oldest member of needed
        public void AddView(DateTime t, int maxCount)
        {
            // Trims before adding, so the list can hold maxCount + 1 entries afterward. For
            // example, with maxCount 3 it holds 4.
            while (views.Count > maxCount)
            {
                views.RemoveAt(0);
            }

            views.Add(t);
        }

        // Count the number of views that occurred in the given span [begin, end]
        public int GetNumViewsInRange(DateTime begin, DateTime end)
        {
            int viewCount = 0;

            var viewEnumerator = views.GetEnumerator();
            while (viewEnumerator.MoveNext())
            {
                DateTime view = viewEnumerator.Current;
                // The end is excluded, despite the [begin, end] description.
                if (view >= begin && view < end)
                {
                    viewCount++;
                }
            }

            return viewCount;
        }

        // encode, skips first, views second
        public string Encode()
        {
            // For example, "2_<encoded views>". The views encoding must not contain '_', or Decode
            // rejects the string.
            return string.Format("{0}_{1}", skips, DateTimeHelper.EncodeDateTimeArray(views.ToArray()));
        }

        // decode, skips first, views second
        public static AdViewLimitData Decode(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            string[] tokens = s.Split('_');
            // Anything other than exactly one separator is treated as corrupt, giving null.
            if (tokens.Length != 2)
            {
                return null;
            }

            int skips = 0;
            if (!int.TryParse(tokens[0], out skips))
            {
                return null;
            }

            List<DateTime> views = new List<DateTime>(DateTimeHelper.DecodeDateTimeArray(tokens[1]));
            if (views == null)
            {
                return null;
            }

            return new AdViewLimitData()
            {
                skips = skips,
                views = views
            };
        }
    }
}
