/*
 * Checks the rules behind prompts directly against static classes and the session singleton. These
 * cover the pitcher slot chosen for the energy notification, through a private method found by
 * reflection; links parsed from escaped JSON or mapped from server link values; console commands
 * split and dispatched; and the login prompt pending until seen. The console test changes Unity's
 * global time scale and frame rate, and sets them back in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Baseball.DAO.Results;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the prompts rest on: which pitcher slot the energy notification is for, deep links parsed and mapped,
/// console commands dispatched, the login prompt seen once.
/// </summary>
public class PromptRulesTests
{
    static PitcherSlotResult Slot(int slotId, int energy)
    {
        // Regeneration starts now and the slot has no relievers, so only energyLastValue decides
        // the choice.
        return new PitcherSlotResult { slotId = slotId, energyLastValue = energy, energyRegenStartDelta = 0, relieverIds = new List<long>() };
    }

    /// <summary>NotificationLogic's choice of slot, with the session's slots at these energies (cap 5, a start each 30 minutes).</summary>
    static PitcherSlotResult SlotToNotify(params PitcherSlotResult[] slots)
    {
        ApplicationSession.Init();
        ApplicationSession.Instance.pitcherSlotSettings = new PitcherSlotSettingsResult { cap = 5, regenPeriodMinutes = 30 };
        ApplicationSession.Instance.pitcherSlots = new List<PitcherSlotResult>(slots);
        // The chooser is private and static, so it is found by reflection and called with no
        // arguments.
        return (PitcherSlotResult)typeof(NotificationLogic).GetMethod("SlotToScheduleNotificationFor", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    [Fact]
    public void ThePitcherEnergyNotificationIsForTheSlotRestedLast()
    {
        // With energies 5, 3 and 1, the most tired slot, 3, is chosen.
        Assert.Equal(3, SlotToNotify(Slot(1, 5), Slot(2, 3), Slot(3, 1)).slotId);
        // A slot more tired than the ones before it is a candidate; one less tired than a candidate before it is not.
        Assert.Equal(1, SlotToNotify(Slot(1, 1), Slot(2, 3)).slotId);
        // When every slot is at the cap of 5, there is no slot to notify for.
        Assert.Null(SlotToNotify(Slot(1, 5), Slot(2, 5)));
    }

    [Fact]
    public void AnOutsideLinkIsReadByItsLinkTypeAndAnyOtherIsIgnored()
    {
        CustomJsonSerializerStrategy.Init();
        // Links arrive as escaped JSON and are typed by their linkType field. An unknown type, an
        // empty string and null all give no link.
        var store = Assert.IsType<StoreDeepLink>(DeepLinkFactory.CreateDeepLink(Uri.EscapeDataString("{\"linkType\":\"store\",\"category\":\"VIP\"}")));
        Assert.Equal(StoreCategory.VIP, store.category);
        var leaderboard = Assert.IsType<LeaderboardDeepLink>(DeepLinkFactory.CreateDeepLink(Uri.EscapeDataString("{\"linkType\":\"leaderboard\",\"time\":\"Daily\",\"stat\":\"Hits\"}")));
        Assert.Equal(TimeWindow.Daily, leaderboard.time);
        Assert.Equal(LeaderboardStatistic.Hits, leaderboard.stat);
        Assert.Null(DeepLinkFactory.CreateDeepLink(Uri.EscapeDataString("{\"linkType\":\"friends\"}")));
        Assert.Null(DeepLinkFactory.CreateDeepLink(""));
        Assert.Null(DeepLinkFactory.CreateDeepLink(null));
    }

    [Fact]
    public void AServerLinkMapsToTheScreenThatHoldsIt()
    {
        Assert.Equal(StoreCategory.Bundles, Assert.IsType<StoreDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.StoreSpecials)).category);
        Assert.Equal(StoreCategory.Packs, Assert.IsType<StoreDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.Store)).category);
        Assert.Equal(LeaguesDeepLink.LeaguesState.RevengeGames, Assert.IsType<LeaguesDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.LeagueRevengeGames)).LeagueState);
        Assert.Equal(LeaguesDeepLink.LeaguesState.Dashboard, Assert.IsType<LeaguesDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.LeagueStandings)).LeagueState);
        Assert.IsType<ClubhouseDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.ClubhousePerks));
        Assert.IsType<LeaderboardDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.LeaderboardRewards));
        Assert.IsType<FriendsDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.Friends));
        // Screens with no link of their own go back to the menu.
        Assert.IsType<MainMenuDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.Settings));
        Assert.IsType<MainMenuDeepLink>(DeepLinkFactory.CreateDeepLinkFrom(ClientDeepLink.StoreGold));
    }

    [Fact]
    public void ConsoleCommandsAreSplitOnSpacesAndReachEveryListener()
    {
        var heard = new List<string[]>();
        Action<string[]> listener = tokens => heard.Add(tokens);
        CommandHook.OnCommand += listener;
        try
        {
            // A number sets Time.timeScale. "fast" is not a number and leaves it at 0.5.
            CommandHook.Dispatch("TimeScale 0.5");
            Assert.Equal(0.5f, Time.timeScale);
            CommandHook.Dispatch("timescale fast");
            Assert.Equal(0.5f, Time.timeScale);
            CommandHook.Dispatch("framerate 24");
            Assert.Equal(24, Application.targetFrameRate);
            CommandHook.Dispatch("push  local now");
            // The command is split on each single space, so a double space yields an empty token.
            Assert.Equal(new[] { "push", "", "local", "now" }, heard[heard.Count - 1]);
            CommandHook.Dispatch("nothing at all");
            // The listener heard all five commands, including one no handler knows.
            Assert.Equal(5, heard.Count);
        }
        finally
        {
            // The listener and the global time scale and frame rate are restored, so later tests
            // start from the defaults.
            CommandHook.OnCommand -= listener;
            Time.timeScale = 1f;
            Application.targetFrameRate = 0;
        }
    }

    [Fact]
    public void ALoginPromptIsPendingUntilSeenAndItsArtIsFoundByName()
    {
        ApplicationSession.Init();
        Assert.False(LoginPromptLogic.HasLoginPrompt);
        ApplicationSession.Instance.loginPrompt = new LoginPromptResult { link = ClientDeepLink.StoreVIP };
        // A prompt stays pending until it is marked seen.
        Assert.True(LoginPromptLogic.HasLoginPrompt);
        LoginPromptLogic.HasSeenLoginPrompt();
        Assert.False(LoginPromptLogic.HasLoginPrompt);
        // Image paths get a Promos/ folder and a .unity3d suffix, while item paths get only the
        // suffix.
        Assert.Equal("Promos/winter_sale.unity3d", LoginPromptLogic.GetLoginPromptImageUrl("winter_sale"));
        Assert.Equal("gold_bars.unity3d", LoginPromptLogic.GetLoginPromptItemUrl("gold_bars"));
    }
}
