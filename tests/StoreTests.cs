/*
 * Drives the host program through the store and the menu's reward screens, waiting for printed
 * panel, button and label lines and checking currency labels after each purchase or collection.
 * ToMenu takes device-0001 to the menu past a store hint, while device-0004 first meets the daily
 * login bonus and VIP perks, which ToMenuCollecting clicks through. Each Until looks only past the
 * previous match, so the expected lines must print in the order the calls ask for them.
 */
using Xunit;

/// <summary>The store, the currencies and the menu's rewards through the host program.</summary>
public class StoreTests
{
    /// <summary>The returning team's menu: today's login bonus and the VIP perks come first.</summary>
    static void ToMenuCollecting(HostSession player)
    {
        player.PassTitle();
        player.Until("button collectRewardButton");
        // The click is repeated until the VIP perks panel shows, since a click sent while the
        // daily panel's tweens still run gets no answer.
        player.ClickUntil("collectRewardButton", "panel VIPPerksPanel");
        player.Until("button collectButton");
        // The trailing newline matches only the bare settingsButton line and not one with a suffix
        // such as "(disabled)", so this waits for the menu's enabled button.
        player.ClickUntil("collectButton", "button settingsButton\n");
    }

    [Fact]
    public void APackIsRevealedAndPaidFor()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            player.Until("button grid/Item_00000/Packs/ButtonBuy", "click storeButton");
            // Clicking the first pack's buy button reveals it; the award count label shows five
            // items before anything is collected.
            player.Until("label awardCount: 5 ITEMS AWARDED", "click Item_00000/Packs/ButtonBuy");
            player.Until("button collectButton");
            // 25,000 coins less the standard pack's 1,500.
            player.ClickUntil("collectButton", "label label: 23,500");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void APlayerPackIsRevealedAndSoldOutForTheDay()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            player.Until("panel StoreNavPanel", "click storeButton");
            // The players toggle switches the store to player packs, and Item_10's details then
            // show the rank that pack guarantees.
            player.Until("label playerPackPositionLabel: Starting Pitcher", "click playersToggle");
            player.Until("label guaranteedRankLabel: Rank 4 Pitcher", "click Item_10/ButtonDetails");
            player.Until("button ButtonBuy");
            // reveal holds everything printed after the details' buy button up to the new-player
            // line, so the revealed player's position label has to come before that line.
            var reveal = player.Until("label rightPlayerLabel: New player joins your team!", "click ButtonBuy");
            Assert.Contains("label primaryPosition: SP", reveal);
            // After collecting, the same pack's buy button is listed as disabled, which is how the
            // sold-out state shows.
            player.ClickUntil("collectButton", "button entryGridPlayerPacks/Item_10/ButtonBuy (disabled)");
            // 150 credits less the pitcher pack's 40.
            player.Until("label label: 110");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void TooFewCreditsLeadToTheCreditStoreWhichNeedsGooglePlay()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0004"))
        {
            ToMenuCollecting(player);
            player.Until("button grid/Item_00001/Packs/ButtonBuy", "click storeButton");
            // 20 credits buy no premium pack at 25.
            player.Until("button ButtonPurchase", "click Item_00001/Packs/ButtonBuy");
            // The short balance leads to the credit store, which first reports no platform
            // sign-in; the sign-in button only logs a failed authenticate.
            player.Until("label notSignedInLabel: You are not signed in to Google Play.", "click ButtonPurchase");
            player.Until("[PlayGameServices] authenticate: not signed in", "click platformSignInButton");
            // Only the part ending at the credit panel's line is checked, so the VIP points label
            // must print before the panel name.
            Assert.Contains("label pointsLeft: 300 points to VIP 3", player.Until("panel CreditPurchasePanel"));
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void TheCreditStoreWaitsForGooglePlayAndItsVipReminderLeadsToTheVipTab()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            // Tapping the credit counter opens the credit store directly, with the VIP points
            // still needed.
            player.Until("label pointsLeft: 80 points to VIP 2", "click premiumCurrencyButton");
            player.Until("label notSignedInLabel: You are not signed in to Google Play.");
            player.Until("[PlayGameServices] authenticate: not signed in", "click platformSignInButton");
            // The deep link area opens the VIP intro panel, and its VIP tab repeats the same
            // 80-point progress.
            player.Until("panel VIPFTEPanel", "click deepLinkArea");
            player.Until("label progress: 80 points to VIP 2", "click vipToggle");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void CoinsAreBoughtWithCredits()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            player.Until("label coinAmountLabel: 5,000", "click softCurrencyButton");
            player.Until("label message: PURCHASE COMPLETE", "click Pack11/purchaseButton");
            // ButtonOK is sent without a wait of its own; the Until calls below poll until the
            // balances show.
            player.Send("click ButtonOK");
            // 5,000 coins for 20 of the 150 credits.
            player.Until("label label: 30,000");
            // The coin label must print before the credit label, since this Until searches only
            // past the previous match.
            player.Until("label label: 130");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void TheDailyBonusAndVipPerksAreCollectedOnce()
    {
        using (var game = new TestGame())
        {
            // Both sessions share this TestGame's server and data folder, and the first host is
            // closed on leaving its block before the second starts.
            using (var player = game.Host("device-0004"))
            {
                player.PassTitle();
                var bonus = player.Until("button collectRewardButton");
                Assert.Contains("label todaysRewardNameLabel: 500 Coins", bonus);
                player.ClickUntil("collectRewardButton", "panel VIPPerksPanel");
                var perks = player.Until("button collectButton");
                Assert.Contains("label nameLabel: 5 Gold", perks);
                // 25,000 coins and 15 credits, 500 coins of the day and 5 credits and 500 coins of perks.
                player.ClickUntil("collectButton", "label softCurrency: 26,000");
                player.Until("label premiumCurrency: 20");
            }
            using (var player = game.Host("device-0004"))
            {
                player.PassTitle();
                // The second start on the same day goes straight to the menu with the collected
                // total, and neither reward panel's name appears anywhere in its output.
                var menu = player.Until("button settingsButton\n");
                Assert.Contains("label softCurrency: 26,000", menu);
                Assert.DoesNotContain("DailyLoginPanel", player.Output);
                Assert.DoesNotContain("VIPPerksPanel", player.Output);
                Assert.DoesNotContain("Exception", player.Output);
            }
        }
    }

    [Fact]
    public void LevelRewardsListEachLevelsUnlocks()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            // The level rewards screen shows progress 400 of 1000, and the part before that line
            // must list the 1000 coin reward.
            var rewards = player.Until("label levelProgressText: 400 / 1000", "click xpProgressButton");
            Assert.Contains("label nameLabel: 1000 Coins", rewards);
            player.Until("panel MenuPanel", "click back/button");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void EarningCreditsGoesOnWhenNoVideoOfferOrSurveyIsThere()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0004"))
        {
            ToMenuCollecting(player);
            player.Until("button videosButton", "click earnCreditsButton");
            player.Until("label messageLabel: No video is available right now.", "click videosButton");
            // Button_0 is sent without waiting for any answer.
            player.Send("click Button_0");
            // The offers and survey buttons are checked only by the lines the host logs for the
            // offer wall and the rewards center.
            player.Until("[TrialPay] Fire event_offerwall: no offer", "click offersButton");
            player.Until("[PeanutLabs] openRewardsCenterWithAppId", "click surveyButton");
            player.Until("panel MenuPanel", "click back/button");
            // Credits stay at 20, the 15 plus 5 from collecting, because none of these routes paid
            // anything.
            Assert.Contains("label premiumCurrency: 20", player.Until("button settingsButton\n"));
            Assert.DoesNotContain("Exception", player.Output);
        }
    }
}
