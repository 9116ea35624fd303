/*
 * Chooses an interstitial video ad source for a placement by matching the player's targeting
 * values against the targets configured for each source. GetTargetingData builds those values from
 * the active session, and FindPlacementSource scans the advertisement config in order, returning
 * the first source of the requested placement whose targets match.
 */
using System.Collections.Generic;

public class AdLogic
{
    public AdLogic()
    {
    }

    public static AppConfigVars.Advertisement.InterstitialVideo.Placement.Source FindPlacementSource(InterstitialAdVideoPlacement placement, Dictionary<string, string> targetingData)
    {
        // Several placements may share an id; when every source of one fails, later placements
        // with that id are still tried, and null is returned when nothing matches.
        foreach (AppConfigVars.Advertisement.InterstitialVideo.Placement aPlacement in AdConfig.interstitialVideo.placements)
        {
            if (aPlacement.id == placement && aPlacement.sources != null)
            {
                foreach (AppConfigVars.Advertisement.InterstitialVideo.Placement.Source aSource in aPlacement.sources)
                {
                    if (IsTargetMatch(targetingData, aSource.targets))
                    {
                        return aSource;
                    }
                }
            }
        }

        return null;
    }

    public static Dictionary<string, string> GetTargetingData()
    {
        Dictionary<string, string> targetingData = new Dictionary<string, string>();

        // No session == no User
        if (ApplicationSession.Instance == null || ApplicationSession.Instance.activeUser == null)
        {
            // With no session or user only auth is set, so targets that require playerlevel or
            // Directpayer cannot match.
            targetingData["auth"] = "Inactive";
            return targetingData;
        }

        targetingData["auth"] = "Active";
        targetingData["playerlevel"] = ApplicationSession.Instance.activeUser.team.level.ToString();
        // Depositor status is stored as the bool's text form, "True" or "False", so target values
        // must use that spelling to match.
        targetingData["Directpayer"] = ApplicationSession.Instance.activeUser.balance.IsDepositor.ToString();

        return targetingData;
    }

    private static bool IsTargetMatch(Dictionary<string, string> targetingData, AppConfigVars.Advertisement.Target[] targets)
    {
        // A source with no targets matches every player; otherwise any single matching target is
        // enough.
        if (targets == null || targets.Length <= 0)
        {
            return true;
        }

        foreach (AppConfigVars.Advertisement.Target target in targets)
        {
            if (IsTargetMatch(targetingData, target))
            {
                return true;
            }
        }

        return false;
    }

    private static bool IsTargetMatch(Dictionary<string, string> targetingData, AppConfigVars.Advertisement.Target target)
    {
        foreach (KeyValuePair<string, string> aValue in target.values)
        {
            // Within one target every key must be present with an exactly equal value; for example
            // {auth: Active, Directpayer: True} fails for a non-depositor.
            if (!targetingData.ContainsKey(aValue.Key) || targetingData[aValue.Key] != aValue.Value)
            {
                return false;
            }
        }

        return true;
    }

    // PROPERTIES

    private static AppConfigVars.Advertisement AdConfig
    {
        get
        {
            return AppConfigRepository.instance.AppConfigVars.advertisement;
        }
    }
}
