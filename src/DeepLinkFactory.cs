/*
 * Builds DeepLink objects either from a URL-escaped JSON string or from a ClientDeepLink enum
 * value. The string path unescapes and decodes the JSON, then chooses the concrete link type from
 * its linkType field. The enum path maps groups of related values onto one link each and falls
 * back to a main-menu link.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class DeepLinkFactory 
{
    private static Dictionary<string, int> s_panelStack;

    public static DeepLink CreateDeepLink(string deepLinkString)
    {
        // Null or empty input gives null.
        if (string.IsNullOrEmpty(deepLinkString))
        {
            return null;
        }

        var json = WWW.UnEscapeURL(deepLinkString);
        // The decoded JSON must be an object, and its linkType entry is read directly, so it must
        // be present.
        var dict = (Dictionary<string, object>)Json.decode(json);

        switch (dict["linkType"].ToString())
        {
            case "leaderboard":
                return Json.decodeObject<LeaderboardDeepLink>(dict, null);
            case "store":
                return Json.decodeObject<StoreDeepLink>(dict, null);
        }
        // Any other linkType value gives null.
        return null;
    }

    public static DeepLink CreateDeepLinkFrom(ClientDeepLink clientDeepLink) 
    {
        // Several sub-screen values share one link; for example, all four clubhouse values return
        // the same kind of ClubhouseDeepLink.
        switch (clientDeepLink)
        {
            case ClientDeepLink.Clubhouse:
            case ClientDeepLink.ClubhouseMembers:
            case ClientDeepLink.ClubhousePerks:
            case ClientDeepLink.ClubhouseSettings:
                return ClubhouseLink();
            case ClientDeepLink.Friends:
                return FriendsLink();
            case ClientDeepLink.Leaderboards:
            case ClientDeepLink.LeaderboardRewards:
                return LeaderboardsLink();
            case ClientDeepLink.League:
            case ClientDeepLink.LeagueStandings:
            case ClientDeepLink.LeagueAllLeagues:
                return LeaguesLink(LeaguesDeepLink.LeaguesState.Dashboard);
            case ClientDeepLink.LeagueRevengeGames:
                return LeaguesLink(LeaguesDeepLink.LeaguesState.RevengeGames);
            case ClientDeepLink.StorePlayers:
                return StoreLink(StoreCategory.Players);
            case ClientDeepLink.StoreSpecials:
                // Specials map to the Bundles category, while both Store and StorePacks open
                // Packs.
                return StoreLink(StoreCategory.Bundles);
            case ClientDeepLink.Store:
            case ClientDeepLink.StorePacks:
                return StoreLink(StoreCategory.Packs);
            case ClientDeepLink.StoreVIP:
                return StoreLink(StoreCategory.VIP);
        }

        // Any value not listed in the switch lands on the main menu link.
        return MainMenuDeepLink();
    }

    private static DeepLink StoreLink(StoreCategory category) 
    {
        return new StoreDeepLink { category = category };
    }

    private static DeepLink ClubhouseLink()
    {
        return new ClubhouseDeepLink();
    }

    private static DeepLink FriendsLink()
    {
        return new FriendsDeepLink();
    }

    private static DeepLink LeaderboardsLink()
    {
        return new LeaderboardDeepLink();
    }

    private static DeepLink LeaguesLink(LeaguesDeepLink.LeaguesState leagueState)
    {
        return new LeaguesDeepLink(leagueState);
    }

    private static DeepLink MainMenuDeepLink()
    {
        return new MainMenuDeepLink();
    }
}
