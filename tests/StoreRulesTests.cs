/*
 * Tests the currency, daily-bonus, VIP, ad-limit and purchase rules against a session built by
 * hand in the constructor, without starting the game. ApplicationSession.Init and the filled-in
 * user, settings and experiments give each test known balances and tables. The ad test adds its
 * own limit through AppConfigRepository and feeds the progress values the logic returns back into
 * the user's story progress. The purchase test raises store events directly, drives
 * GooglePurchaseManager's confirmation states, and removes its transaction at the end.
 */
using System;
using System.Collections.Generic;
using Baseball.DAO.Results;
using Prime31;
using Xunit;

/// <summary>The rules the store and the menu's rewards rest on, on a session of their own (the game is not started).</summary>
public class StoreRulesTests
{
    /// <summary>
    /// Re-initialises the shared session with 1500 basic and 24 premium currency, a five-level VIP
    /// table (0, 100, 500, 2000 and 10000 points) and three daily rewards, which the expected
    /// values below depend on.
    /// </summary>
    public StoreRulesTests()
    {
        ApplicationSession.Init();
        var session = ApplicationSession.Instance;
        session.activeUser = new User
        {
            balance = new BalanceResult { basic = 1500, premium = 24 },
            userResult = new UserResult { storyProgress = new Dictionary<string, string>(), userType = UserType.Normal }
        };
        session.runningExperiments = new List<string>();
        session.settings = new SystemSettingsResult
        {
            vipLevels = new List<VIPLevelResult>
            {
                new VIPLevelResult { level = 1, points = 0 }, new VIPLevelResult { level = 2, points = 100 },
                new VIPLevelResult { level = 3, points = 500 }, new VIPLevelResult { level = 4, points = 2000 },
                new VIPLevelResult { level = 5, points = 10000 }
            },
            dailyLoginRewards = new SystemSettingsResult.DailyLoginRewards
            {
                items = new List<ItemResult>
                {
                    new ItemResult { itemType = ItemType.BasicCurrencyPackage, quantity = 100, displayName = "100 Coins" },
                    new ItemResult { itemType = ItemType.PremiumCurrencyPackage, quantity = 1, displayName = "1 Gold" },
                    new ItemResult { itemType = ItemType.BasicCurrencyPackage, quantity = 500, displayName = "500 Coins" }
                }
            }
        };
    }

    [Fact]
    public void PricesAreCheckedAgainstTheBalanceOfTheirCurrency()
    {
        // A price equal to the balance is affordable, and one unit more is not: 1500 passes and
        // 1501 fails.
        Assert.True(GameLogic.HasEnoughCurrency(1500, CurrencyType.Basic));
        Assert.False(GameLogic.HasEnoughCurrency(1501, CurrencyType.Basic));
        Assert.True(GameLogic.HasEnoughCurrency(24, CurrencyType.Premium));
        Assert.False(GameLogic.HasEnoughCurrency(25, CurrencyType.Premium));
        // The premium balance is the default one.
        Assert.False(GameLogic.HasEnoughCurrency(100));
    }

    [Fact]
    public void TheDailyBonusIsDueFromItsNextTimeAndGivesTheDaysReward()
    {
        var session = ApplicationSession.Instance;
        // Due because the next eligible time is one minute past, and index 2 selects the third
        // reward.
        session.loginBonus = new LoginBonusResult { rewardIndex = 2, nextEligible = DateTimeOffset.Now.AddMinutes(-1).ToString("o") };
        Assert.True(DailyLoginLogic.HasDailyLoginBonusAvailable);
        Assert.Equal("500 Coins", DailyLoginLogic.TodaysLoginReward.displayName);

        // Claimed: the next time the server gives is tomorrow's; an empty one keeps it.
        DailyLoginLogic.UpdateNextEligibleLoginRewardTime(DateTimeOffset.Now.Date.AddDays(1).ToString("o"));
        // Tomorrow's time makes the bonus no longer due, and the empty string leaves that time
        // unchanged.
        DailyLoginLogic.UpdateNextEligibleLoginRewardTime("");
        Assert.False(DailyLoginLogic.HasDailyLoginBonusAvailable);

        // With no index, the first reward is the day's reward.
        session.loginBonus.rewardIndex = null;
        Assert.Equal("100 Coins", DailyLoginLogic.TodaysLoginReward.displayName);
    }

    [Fact]
    public void VipLevelsAndProgressFollowTheLevelTable()
    {
        var session = ApplicationSession.Instance;
        session.vipStatus = new UserVipStatusResult { level = 2, points = 200 };
        Assert.True(VIPLogic.IsVIP);
        // Level 2 with 200 points: the next level is 3 at 500 points, so the progress reads
        // 200/500 and the share is 200 / 500 = 0.4. For the reminder, 250 points give 250 / 500 =
        // 0.5.
        Assert.Equal(3, VIPLogic.VIPNextLevel);
        Assert.Equal("200/500", VIPLogic.VIPProgressValue);
        Assert.Equal(0.4f, VIPLogic.VIPProgress, 3);
        // The reminder's bar fills to the same share of the next level's points.
        Assert.Equal(0.5f, VIPLogic.VipProgressForVipPoints(250), 3);

        // At the top level the next level is the top one, and points above it count as its own.
        session.vipStatus = new UserVipStatusResult { level = 5, points = 12000 };
        // At level 5 with 12000 points, both level and points are capped at the top row:
        // 10000/10000, a share of 1.
        Assert.Equal(5, VIPLogic.VIPNextLevel);
        Assert.Equal("10000/10000", VIPLogic.VIPProgressValue);
        Assert.Equal(1f, VIPLogic.VIPProgress, 3);

        // No collectable perks until vipRewards holds an item.
        Assert.False(VIPLogic.HasPerksToCollect);
        session.vipRewards = new List<ItemResult> { new ItemResult { itemType = ItemType.PremiumCurrencyPackage, quantity = 5 } };
        Assert.True(VIPLogic.HasPerksToCollect);
    }

    [Fact]
    public void AdsWaitOutTheirSkipsAndAreLimitedPerPeriod()
    {
        AppConfigRepository.Init();
        // The loadGame limit skips one load after install, then allows two ads per day, with one
        // skip needed after each ad.
        AppConfigRepository.instance.Add(new AppConfigVars
        {
            advertisement = new AppConfigVars.Advertisement
            {
                adViewLimits = new[]
                {
                    new AppConfigVars.Advertisement.AdViewLimit { id = "loadGame", installSkip = 1, installPeriod = TimeSpan.Zero, count = 2, period = TimeSpan.FromDays(1), skip = 1 }
                }
            }
        });
        var progress = ApplicationSession.Instance.activeUser.userResult.storyProgress;
        // The logic returns progress values instead of storing them, so keep writes them into the
        // user's story progress, where ShouldShowAd reads them.
        Action<Dictionary<string, string>> keep = values => { foreach (var kv in values) progress[kv.Key] = kv.Value; };

        // An id with no limit entry never shows an ad.
        Assert.False(AdViewLimitLogic.ShouldShowAd("unknown"));
        // A new install skips one game load first.
        Assert.False(AdViewLimitLogic.ShouldShowAd("loadGame"));
        keep(AdViewLimitLogic.AdSkippedProgress("loadGame"));
        Assert.True(AdViewLimitLogic.ShouldShowAd("loadGame"));

        // Each ad shown is followed by a skip; the second ad of the day is the last.
        keep(AdViewLimitLogic.AdShownProgress("loadGame"));
        // Straight after the first ad, one skip is owed.
        Assert.False(AdViewLimitLogic.ShouldShowAd("loadGame"));
        keep(AdViewLimitLogic.AdSkippedProgress("loadGame"));
        Assert.True(AdViewLimitLogic.ShouldShowAd("loadGame"));
        keep(AdViewLimitLogic.AdShownProgress("loadGame"));
        keep(AdViewLimitLogic.AdSkippedProgress("loadGame"));
        // The second ad and its skip use up the daily count of 2.
        Assert.False(AdViewLimitLogic.ShouldShowAd("loadGame"));

        // A review account always sees one; the "noads" group never does.
        ApplicationSession.Instance.activeUser.userResult.userType = UserType.Review;
        // A review account gets an ad despite the exhausted count.
        Assert.True(AdViewLimitLogic.ShouldShowAd("loadGame"));
        ApplicationSession.Instance.activeUser.userResult.userType = UserType.Normal;
        // Cleared, with only the install skip recorded, so that the noads experiment alone blocks
        // the ad.
        progress.Clear();
        keep(AdViewLimitLogic.AdSkippedProgress("loadGame"));
        ApplicationSession.Instance.runningExperiments.Add("noads");
        Assert.False(AdViewLimitLogic.ShouldShowAd("loadGame"));
    }

    [Fact]
    public void AnUnsettledPurchaseStaysUnfinishedAndARefusedOneIsNoSuccess()
    {
        GooglePurchaseManager.Init();
        var manager = GooglePurchaseManager.instance;
        // A Google Play style receipt whose orderId identifies the transaction found below.
        const string receipt = "{\"orderId\":\"test-order-1\",\"productId\":\"store.gold.small\",\"purchaseTime\":1,\"purchaseState\":0,\"developerPayload\":\"1\",\"purchaseToken\":\"token\"}";
        // The store reports a completed purchase (only a test raises one), twice as it may after a restart.
        GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(receipt, "signature");
        // Raising the same receipt twice must still leave a single transaction.
        GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(receipt, "signature");
        var transaction = manager.transactionList.FindAll(t => t.googlePurchase != null && t.googlePurchase.orderId == "test-order-1");
        try
        {
            Assert.Single(transaction);
            var t = transaction[0];
            Assert.Equal(Transaction.State.AwaitingConfirmation, t.state);

            // The server refused the receipt, so it was never confirmed: it stays to be settled at the next menu.
            manager.RemoveInactiveTransactions();
            // An unconfirmed transaction survives RemoveInactiveTransactions and counts as
            // unfinished.
            Assert.Contains(t, manager.transactionList);
            Assert.True(PurchaseLogic.HasUnfinishedTransactions);

            // UnexpectedError may be retried, so the confirmation is not final; InvalidPayload is
            // final but not a success; AlreadyAwarded counts as a success.
            manager.ConfirmTransaction(t, GooglePurchaseStatus.UnexpectedError);
            Assert.False(manager.IsConfirmationFinal(t));
            Assert.False(manager.IsPurchaseSuccessful(t));
            manager.ConfirmTransaction(t, GooglePurchaseStatus.InvalidPayload);
            Assert.True(manager.IsConfirmationFinal(t));
            Assert.False(manager.IsPurchaseSuccessful(t));
            manager.ConfirmTransaction(t, GooglePurchaseStatus.AlreadyAwarded);
            Assert.True(manager.IsPurchaseSuccessful(t));
        }
        finally
        {
            // Runs even when an assertion fails, so no leftover transaction affects the final
            // check or other tests.
            transaction.ForEach(manager.RemoveTransaction);
        }
        Assert.False(PurchaseLogic.HasUnfinishedTransactions);
    }
}
