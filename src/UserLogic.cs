/*
 * Keeps the signed-in player's client-side state in step with server results and answers questions
 * about it for the rest of the game. Every read and write goes through
 * ApplicationSession.Instance, via the private Session, ActiveUser and Settings properties, so all
 * methods share that one mutable state and need an active user to exist first. Result handlers
 * copy server data onto that state, route item containers to the roster, boost and training logic,
 * and raise OnUserUpdate or OnVipUpdate so listeners can refresh. The remaining members read
 * levels, balances, pitcher slots, stats and PlayerPrefs flags, and move a few PlayerPrefs keys
 * into story progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;

public static class UserLogic
{
    /// <summary>
    /// Starts as an empty delegate, so the methods below can invoke it without a null check as long
    /// as nobody assigns null to it.
    /// </summary>
    public static Action<User> OnUserUpdate = delegate { };
    /// <summary>
    /// Receives the old and new VIP status, in that order. CheckVipStatusChange raises it only when
    /// the points differ.
    /// </summary>
    public static Action<UserVipStatusResult, UserVipStatusResult> OnVipUpdate = delegate { };
    
    #region Get Or Update Providers
    /// <summary>
    /// On the first call the user is built and stored. Later calls update the existing User object
    /// in place, so code still holding that reference sees the new data. Listeners are notified in
    /// both cases.
    /// </summary>
    public static void HandleInitialData(GetInitialDataRequest request)
    {
        //Only update the active user if it already exists, otherwise we just set it
        if(ActiveUser == null)
        {
            ActiveUser = CreateUserFromInitialData(request);
        }
        else
        {
            UpdateUserFromInitialData(ActiveUser, request);
        }

        UserLogic.OnUserUpdate(ActiveUser);
    }

    /// <summary>
    /// Goes through UpdateUserFromInitialData, so a new user and an updated user are filled by the
    /// same field list.
    /// </summary>
    public static User CreateUserFromInitialData(GetInitialDataRequest request)
    {
        User user = new User ();
        UpdateUserFromInitialData(user, request);
        return user;
    }

    /// <summary>
    /// Overwrites identity, balance, team, roster and the raw user result with the server values.
    /// It assumes request.response.result and its user are non-null.
    /// </summary>
    public static void UpdateUserFromInitialData(User user, GetInitialDataRequest request)
    {
        InitialDataResult result = request.response.result;

        user.userId = result.user.userId;
        user.userGuid = result.user.userGuid;
        user.email = result.user.email;
        user.tutorialState = result.user.tutorialState;
        user.balance = result.balance;
        user.team = result.team;
        user.roster = result.roster;
        user.userResult = result.user;

        //set the time when the initial data was set
        user.initialDataSetTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Session.vipStatus holds the old status while OnVipUpdate runs, so listeners that read
    /// Session see the pre-change value. It is switched to the new status before OnUserUpdate
    /// fires.
    /// </summary>
    public static void VipTest(UserVipStatusResult old, UserVipStatusResult newStatus)
    {
        Session.vipStatus = old;
        CheckVipStatusChange(old, newStatus);
        Session.vipStatus = newStatus;

        OnUserUpdate(ActiveUser);
    }

    public static void SettlePurchase(SettlePurchaseResult result)
    {
        // Captured before Session.vipStatus is overwritten below. Without it, CheckVipStatusChange
        // would compare the new status with itself and never raise OnVipUpdate.
        UserVipStatusResult oldStatus = VipStatus;

        ActiveUser.userResult = result.user;
        Session.currencyDefs = result.currencyDefs;
        Session.vipStatus = result.vipStatus;
        Session.pitcherSlotSettings = result.pitcherSlotSettings;

        CheckVipStatusChange(oldStatus, result.vipStatus);
        UpdateBundleDef(result);

        // BalanceUpdate raises OnUserUpdate, so listeners run before the item container's players,
        // boosts and cards are applied.
        BalanceUpdate(result.balance);
        HandleItemContainer(result.itemContainer);
    }

    public static void BalanceUpdate (BalanceResult balance)
    {
        User user = ActiveUser;

        user.balance = balance;
        OnUserUpdate(user);
    }

    /// <summary>
    /// Matches the roster entry by id rather than by reference, so a copy of the player from
    /// elsewhere still resolves. If no roster player has that id it throws and changes nothing.
    /// </summary>
    public static void ResetPlayerSkills(PlayerBase player)
    {
        PlayerBase activePlayer = ActiveUser.roster.players.Find((pl) => pl.id == player.id);

        if(activePlayer == null)
        {
            throw new NotImplementedException("Could not find player "+player.PlayerName+" in your roster");
        }

        //this essentially removes their skills by resetting the dictionary
        activePlayer.skills = new Dictionary<string, List<BuffEffectType>>();
        // Removes only buffs that belong to this player and fall in the skill range checked by
        // NeedsToBeRemoved. Other buffs on the same player are kept.
        ActiveUser.roster.buffs.RemoveAll((bu) => bu.playerId == activePlayer.id && NeedsToBeRemoved(bu));
    }

    /// <summary>
    /// This relies on the enum's declared order. Every value from SkillGameBuff through
    /// SkillUpgradeTargetBuff inclusive is treated as a skill buff, so adding values inside that range
    /// changes what a reset removes.
    /// </summary>
    private static bool NeedsToBeRemoved(BuffResult bResult)
    {
        return (bResult.buffType >= BuffType.SkillGameBuff && bResult.buffType <= BuffType.SkillUpgradeTargetBuff);
    }

    /// <summary>
    /// Deletes the two game.center keys when present and sets game.center.auto.authenticate to 1.
    /// </summary>
    public static void SetAuthenticated()
    {
        if(PlayerPrefs.HasKey("game.center.refused"))
        {
            PlayerPrefsHelper.RemovePref("game.center.refused");
        }

        if(PlayerPrefs.HasKey("game.center.skipautologin"))
        {
            PlayerPrefsHelper.RemovePref("game.center.skipautologin");
        }

        PlayerPrefs.SetInt("game.center.auto.authenticate", 1);
    }
    #endregion

    #region Purchase method

    /// <summary>
    /// A currency without a case here, such as a boost token, returns false, so the purchase is
    /// treated as unaffordable.
    /// </summary>
    public static bool CanAffordPurchase(int price, CurrencyType currency)
    {
        switch(currency)
        {
            case CurrencyType.Basic : return CanAffordBasicPurchase(price);
            case CurrencyType.Premium : return CanAffordPremiumPurchase(price);
            case CurrencyType.ClubhouseBasicTicket : return CanAffordClubhouseBasicPurchase(price);
            case CurrencyType.ClubhousePremiumTicket : return CanAffordClubhousePremiumPurchase(price);
        }

        return false;
    }

    /// <summary>
    /// Reads the balance live from ActiveUser, so the CanAfford checks always use the latest
    /// BalanceUpdate. It fails if there is no active user.
    /// </summary>
    public static BalanceResult CurrentBalance
    {
        get { return ActiveUser.balance; }
    }
    
    /// <summary>
    /// A price equal to the balance counts as affordable, e.g. basic 100 and price 100 gives true.
    /// </summary>
    public static bool CanAffordBasicPurchase(int price)
    {
        return CurrentBalance.basic >= price;
    }

    public static bool CanAffordPremiumPurchase(int price)
    {
        return CurrentBalance.premium >= price;
    }

    public static bool CanAffordClubhouseBasicPurchase(int price)
    {
        return CurrentBalance.clubhouseBasicTicketBalance >= price;
    }

    public static bool CanAffordClubhousePremiumPurchase(int price)
    {
        return CurrentBalance.clubhousePremiumTicketBalance >= price;
    }

    /// <summary>
    /// Only Premium prices are checked. Any other currency returns true without looking at the
    /// balance.
    /// </summary>
    public static bool CheckCanAffordPremiumPurchase(int price, CurrencyType currency)
    {
        if(currency == CurrencyType.Premium)
        {
            return CanAffordPremiumPurchase(price);
        }
        return true;
    }

    public static CurrencyType GetPlayerBattingBoostCurrency
    {
        // A token is offered while at least one player batting boost token is held. At zero the
        // premium currency is used instead.
        get { return (PlayerBoostCount() > 0) ? CurrencyType.PlayerBattingBoostToken : CurrencyType.Premium; }
    }
    
    public static void SetGameCenterIdentifier(string id)
    {
        CurrentUserResult.gameCenterIdentifier = id;
    }

    public static void SetPlayServicesIdentifier(string id)
    {
        CurrentUserResult.playGamesServicesIdentifier = id;
    }

    public static void ClearLoginPrompt()
    {
        ApplicationSession.Instance.loginPrompt = null;
    }

    /// <summary>
    /// A logo is added only if List.Contains does not already find it, so repeated containers do
    /// not grow the list. Matching depends on how TeamLogoResult defines equality.
    /// </summary>
    public static void TeamLogosUpdate(List<TeamLogoResult> teamLogos)
    {
        foreach(TeamLogoResult logo in teamLogos)
        {
            if(!Session.teamLogos.Contains(logo))
            {
                Session.teamLogos.Add(logo);
            }
        }
    }

    /// <summary>
    /// Edits the current TeamResult in place with the panel values, then notifies listeners.
    /// </summary>
    public static void TeamUpdate (TeamEditPanel.TeamSettings teamParameters)
    {   
        TeamResult team = ActiveUser.team;

        team.name = teamParameters.teamName;
        team.location = teamParameters.location;
        team.logoSku = teamParameters.logo;

        team.primaryColor = teamParameters.primaryColor;
        team.secondaryColor = teamParameters.secondaryColor;

        OnUserUpdate(ActiveUser);
    }

    public static void TeamLogoUpdate (string logoSku)
    {   
        TeamResult team = ActiveUser.team;

        team.logoSku = logoSku;

        OnUserUpdate(ActiveUser);
    }

    #endregion

    #region Utility Methods
    public static int TeamLevel
    {
        get { return ActiveUser.team.level; }
    }

    public static int NewOpponentsAmount
    {
        get { return Settings.unlockAnotherOpponent; }
    }
    public static int GetNumberOfActiveBatters ()
    {
        // Counts the unlock levels at or below the team level. With levels [1, 1, 3, 5] and team
        // level 4 the result is 3.
        return Settings.activeBatterUnlockLevels.FindAll(l => l <= ActiveUser.team.level).Count;
    }

    public static int GetNumberOfActiveBenchSlots ()
    {
        // Uses the same counting rule as GetNumberOfActiveBatters, applied to benchUnlockLevels.
        return Settings.benchUnlockLevels.FindAll(l => l <= ActiveUser.team.level).Count;
    }

    public static int PlayerBoostCount ()
    {
        return ActiveUser.balance.playerBattingBoostBalance;
    }

    public static int TeamPitchingBoostCount ()
    {
        return ActiveUser.balance.teamPitchingBoostBalance;
    }

    public static int TeamBattingBoostCount()
    {
        return ActiveUser.balance.teamBattingBoostBalance;
    }

    public static int ResetPlayerSkillCount()
    {
        return ActiveUser.balance.playerSkillsResetBalance;
    }

    public static BoostResult GetPlayerBoostFromInventory (string playerDefSku)
    {
        return Session.boosts.Find(bd => bd.sku == playerDefSku);
    }

    public static int PitcherLineupEnergy()
    {   
        // Sums the energy over unlocked slots only, so slots without a starter add nothing.
        return UnlockedPitcherSlots().Select(s => s.GetPitcherEnergy()).Sum();
    }

    public static int StartingPitcherEnergy()
    {
        // Finds the unlocked slot whose starter is RosterLogic.StartingPitcher and reads its
        // energy. It relies on such a slot existing, because Find returns null otherwise.
        return Session.AllPitcherSlots.Find(s => s.starterId.HasValue && s.starterId.Value == RosterLogic.StartingPitcher.id).GetPitcherEnergy();
    }

    /// <summary>
    /// A slot counts as unlocked exactly when starterId has a value. The other pitcher-slot helpers
    /// here all use this rule.
    /// </summary>
    static IEnumerable<PitcherSlotResult> UnlockedPitcherSlots()
    {
        return Session.AllPitcherSlots.Where(s => s.starterId.HasValue);
    }

    /// <summary>
    /// Returns the wait for the soonest regeneration among unlocked slots that are below max
    /// energy. If no such slot exists it returns zero.
    /// </summary>
    public static TimeSpan TimeRemainingUntilNextPitcherEnergyRegen ()
    {   
        IEnumerable<PitcherSlotResult> rechargingSlots = UnlockedPitcherSlots().Where(p => !p.IsAtMaxEnergyOrOver);

        if(!rechargingSlots.Any())
        {
            return TimeSpan.Zero;
        }

        // NextRegenTime is compared with local DateTime.Now, so the result is only right if
        // NextRegenTime is also a local time.
        return rechargingSlots.Min(p => p.NextRegenTime) - DateTime.Now;
    }
    
    public static int NumberOfUnlockedPitcherSlots()
    {
        return UnlockedPitcherSlots().Count();
    }

    /// <summary>
    /// The XP still missing in the current level, e.g. total 500 and earned 320 gives 180.
    /// </summary>
    public static int XpNeededToNextLevel()
    {
        TeamResult team = ActiveUser.team;
        int xpEarned = team.xpEarnedThisLevel;
        int xpNeeded = team.xpTotalThisLevel;

        return xpNeeded - xpEarned;
    }

    public static int TrainingCardTotalCount
    {
        get { return Session.trainingCards.Count; }
    }

    public static string LevelProgressString
    {
        get 
        {
            TeamResult team = ActiveUser.team;
            int xpEarned = team.xpEarnedThisLevel;
            int xpNeeded = team.xpTotalThisLevel;
            // Produces text such as "320 / 500" from the same two fields XpNeededToNextLevel uses.
            return string.Format("{0} / {1}", xpEarned.ToString(), xpNeeded.ToString());
        }
    }

    public static string UserTeamName
    {
        get
        {
            return ActiveUser.team.name;
        }
    }

    public static string UserTeamLogoSku
    {
        get
        {
            return ActiveUser.team.logoSku;
        }
    }

    public static float LevelProgressFraction
    {
        get 
        {
            TeamResult team = ActiveUser.team;
            return (float)team.levelFraction;
        }
    }

    public static bool IsTeamBattingBoosted
    {
        get { return ActiveUser.team.isBattingBoosted; }
    }

    public static bool IsTeamPitchingBoosted
    {
        get { return ActiveUser.team.isPitchingBoosted; }
    }

    public static bool IsFastSpeedUser
    {
        get { return ExperimentLogic.SimSpeed; }
    }

    /// <summary>
    /// True only when the SimSpeed experiment flag is on and the stored speed is Fast. Calling
    /// GetSimSpeed may write to PlayerPrefs.
    /// </summary>
    public static bool IsLudicrous
    {
        get { return IsFastSpeedUser && GetSimSpeed() == GameSession.SimSpeeds.Fast; }
    }

    public static bool ShowStartingPitcher
    {
        // The || evaluation stops at the first true test, so StartingPitcherEnergy is only
        // computed when the pitching boost is not yet unlocked.
        get { return ShowPitchingBoost || StartingPitcherEnergy() <= 0 || NumberOfUnlockedPitcherSlots() > 1; }
    }
    
    public static bool ShowPitchingBoost
    {
        get { return ActiveUser.team.level >= Settings.unlockTeamPitchingBoost ; }
    }
    
    public static bool ShowBattingBoost
    {
        get { return ActiveUser.team.level >= Settings.unlockTeamBattingBoost; }
    }

    public static bool LeaguesEnabled
    {
        // Needs both the level threshold and the global enableLeagues switch.
        get { return ActiveUser.team.level >= Settings.unlockLeaguesLevel && Settings.enableLeagues; }
    }

    /// <summary>
    /// Either story flag unlocks upgrades straight away. Otherwise the first batter found at
    /// upgrade-ready Level4 unlocks them, and with no such batter the result is false.
    /// </summary>
    public static bool UpgradeUnlocked
    {
        get 
        {  
            if(StoryProgressHelper.GetBool(StoryProgressKeys.combineFTE))
            {
                return true; 
            }
            else if(StoryProgressHelper.GetBool(StoryProgressKeys.existingUsersCombineFTE))
            {
                return true;
            }
            else
            {
                foreach (PlayerResult player in RosterLogic.AllBatters)
                {
                    if(CombineLogic.GetUpgradeReadyLevel(player) == CombineLogic.UpgradeReadyLevel.Level4)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// True only for the existing-users flag without the regular combineFTE flag.
    /// </summary>
    public static bool UpgradeNowAvailable
    {
        get { return !StoryProgressHelper.GetBool(StoryProgressKeys.combineFTE) && StoryProgressHelper.GetBool(StoryProgressKeys.existingUsersCombineFTE); }
    }

    public static bool HasRechargingPitcherSlot()
    {
        foreach(PitcherSlotResult slot in UnlockedPitcherSlots())
        {
            if(!slot.IsAtMaxEnergyOrOver)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsInventoryOverCapacity()
    {
        BalanceResult balance = ActiveUser.balance;
        // Strictly greater, so an inventory exactly at its maximum is not over capacity.
        return balance.currentInventorySize > balance.maxInventorySize;
    }

    /// <summary>
    /// Takes the result from whichever of the four boost purchase requests arrived. Any other
    /// request type logs an error and returns false, leaving balance and team untouched.
    /// </summary>
    public static bool HandleTeamBoost(Request request)
    {
        PurchaseTeamBoostResult result = null;

        if(request is PurchaseTeamPitchingBoostUsingTokenRequest)
        {
            result = (request as PurchaseTeamPitchingBoostUsingTokenRequest).response.result;
        }
        else if(request is PurchaseTeamPitchingBoostUsingCurrencyRequest)
        {
            result = (request as PurchaseTeamPitchingBoostUsingCurrencyRequest).response.result;
        }
        else if(request is PurchaseTeamBattingBoostUsingTokenRequest)
        {
            result = (request as PurchaseTeamBattingBoostUsingTokenRequest).response.result;
        }
        else if(request is PurchaseTeamBattingBoostUsingCurrencyRequest)
        {
            result = (request as PurchaseTeamBattingBoostUsingCurrencyRequest).response.result;
        }
        else
        {
            Debug.LogError("Incorrect Request sent in");
            return false;
        }

        BalanceUpdate(result.balance);

        // The team is replaced only after BalanceUpdate has already raised OnUserUpdate.
        ActiveUser.team = result.team;
        return true;
    }

    public static void HandleLeaderboardRewards(CollectLeaderboardEventRewardResult result)
    {
        HandleItemContainer(result.itemContainer);
        BalanceUpdate(result.balance);
    }

    public static void HandlePurchaseBundle(PurchaseBundleResult result)
    {
        HandleItemContainer(result.itemContainer);
        BalanceUpdate(result.balance);
    }

    public static void HandlePurchasePlayerPack(PurchasePositionalPlayerPackResult result)
    {
        RosterLogic.UpdateRoster(result.players);
        BalanceUpdate(result.balance);
    }
    
    /// <summary>
    /// Adds the game's XP to xpTotal only. The per-level fields and listeners are left as they are.
    /// </summary>
    public static void HandleGameRewards(GameRewardsResult gameRewardsResult)
    {
        ActiveUser.team.xpTotal += gameRewardsResult.TotalXp;
    }

    /// <summary>
    /// Routes each non-null list to its owner logic and skips missing ones. Sub-containers are
    /// handled by recursion, so a null nested container ends at the first check.
    /// </summary>
    public static void HandleItemContainer(ItemContainerResult itemContainer)
    {
        if(itemContainer == null)
        {
            return;
        }

        if(itemContainer.players != null)
        {
            RosterLogic.UpdateRoster(itemContainer.players);
        }

        if(itemContainer.boosts != null)
        {
            GameLogic.UpdateBoosts(itemContainer.boosts);
        }

        if(itemContainer.trainingCards != null)
        {
            TrainingLogic.UpdateTrainingCards(itemContainer.trainingCards);
        }

        if(itemContainer.pitcherSlots != null)
        {
            RosterLogic.UpdatePitcherSlots(itemContainer.pitcherSlots);
        }

        if(itemContainer.teamLogos != null)
        {
            TeamLogosUpdate(itemContainer.teamLogos);
        }

        if(itemContainer.subContainers != null)
        {
            foreach(ItemSubContainerResult container in itemContainer.subContainers)
            {
                HandleItemContainer(container.container);
            }
        }
    }

    /// <summary>
    /// The friend lists go to the session, while the referral counters are written onto the active
    /// user's result.
    /// </summary>
    public static void HandleFriendsData(FriendsDataResult data)
    {
        ApplicationSession.Instance.friends = data.friends;
        ApplicationSession.Instance.friendCollectAvailable = data.friendCollectAvailable;
        ApplicationSession.Instance.pendingFriendlyGames = data.pendingFriendlyGames;
        ActiveUser.userResult.referralsCollected = data.referralsCollected;
        ActiveUser.userResult.referralsCompleted = data.referralsCompleted;
    }

    public static bool IsQuickGameUnlocked
    {
        get
        {
            return ApplicationSession.Instance.activeUser.userResult.isQuickGameUnlocked;
        }
    }

    public static bool IsAccountBound
    {
        get 
        { 
            // A bound account is detected only by a non-empty email on the active user.
            return !string.IsNullOrEmpty(ActiveUser.email);
        }
    }
    public static bool UserEarnedProgressReward()
    {
        return Session.activeGameSession.gameSummary.leaderboardRewardsItemContainer != null;
    }

    /// <summary>
    /// Every gate must pass: rate-app config present and enabled, no completed review recorded, an
    /// active game, at least 10 games played, and a win by the user's team. Any failed gate returns
    /// false.
    /// </summary>
    public static bool ShowRateAppPrompt()
    {
        if(AppConfigRepository.instance.AppConfigVars.rateApp == null || !AppConfigRepository.instance.AppConfigVars.rateApp.enabled)
        {
            return false;
        }

        // review.complete is compared against BoolOptions.True cast to int. A missing key reads as
        // 0.
        if(PlayerPrefs.GetInt("review.complete", 0) == (int)BoolOptions.True)
        {
            return false;
        }

        GameSession gameSession = ApplicationSession.Instance.activeGameSession;

        if(gameSession == null || gameSession.game == null)
        {
            return false;
        }

        if(ApplicationSession.Instance.activeUser.team.stats.gamesPlayed >= 10 && GameLogic.DidUserTeamWin)
        {
            return true;
        }

        return false;
    }

    #region Unique Bundle Purchases
    public static bool IsUniqueBundleOwner(string sku)
    {
        // Ownership is a story-progress integer under "bo_" plus the sku. Any non-zero value
        // counts as owned and a missing key defaults to 0.
        return StoryProgressHelper.GetInt("bo_" + sku, 0) != 0;
    }
    #endregion

    #region Platform binding
    /// <summary>
    /// Reports bound in the editor and when there is no user result. Otherwise binding means having
    /// a Play Games Services identifier.
    /// </summary>
    public static bool IsPlatformBound
    {
        get
        {
            if(Application.isEditor)
            {
                return true;
            }

            if(CurrentUserResult == null)
            {
                return true;
            }

            return(!string.IsNullOrEmpty(CurrentUserResult.playGamesServicesIdentifier));
        }
    }
    #endregion

    #region GME
    public static long TeamId
    {
        get { return ActiveUser.team.id; }
    }
    /// <summary>
    /// Writes Norm when no speed is stored, and lowers any stored value above Fast to Fast, before
    /// reading the key back. Because of this, later calls always find the key present.
    /// </summary>
    public static GameSession.SimSpeeds GetSimSpeed()
    {
        if(!PlayerPrefs.HasKey("user.simSpeed"))
        {
            PlayerPrefs.SetInt("user.simSpeed", (int)GameSession.SimSpeeds.Norm);
        }
        else if(PlayerPrefs.GetInt("user.simSpeed") > (int)GameSession.SimSpeeds.Fast)
        {
            PlayerPrefs.SetInt("user.simSpeed", (int)GameSession.SimSpeeds.Fast);
        }

        return (GameSession.SimSpeeds)PlayerPrefs.GetInt("user.simSpeed");
    }
    #endregion

    #region StatsPanel
    /// <summary>
    /// Formats as "W" or "L" followed by the streak length, e.g. a winning streak of 4 gives "W4".
    /// Null stats or zero games give "N/A".
    /// </summary>
    public static string TeamStreak(TeamStatsResults stats)
    {
        if (stats == null || stats.gamesPlayed <= 0)
        {
            return "N/A";
        }
        else
        {
            return string.Format("{0}{1}", stats.isWinStreak ? "W" : "L", stats.streakValue.ToString());
        }
    }
    
    public static string LastTenGames(TeamStatsResults stats)
    {
        if (stats == null)
        {
            return "N/A";
        }

        int wins = 0;
        int losses = 0;

        // With fewer than 10 games the season totals are the last ten games, so the form bits are
        // not read.
        if (stats.gamesPlayed < 10)
        {
            wins = stats.wins;
            losses = stats.losses;
        }
        else
        {
            // Reads the low 10 bits of form, where a set bit is a win. For form 0b1011 the result
            // is 3 wins and 7 losses, shown as "3-7".
            for (int i = 0; i < 10; i++)
            {
                if ((stats.form & (1 << i)) != 0)
                {
                    wins++;
                }
                else
                {
                    losses++;
                }
            }
        }

        return string.Format("{0}-{1}", wins.ToString(), losses.ToString());
    }
    
    public static string WinPercentage(TeamStatsResults stats)
    {
        // The custom format ".000" drops the leading zero, e.g. 0.625 becomes ".625" while 1.0
        // becomes "1.000".
        return stats != null ? stats.WinPercentage.ToString(".000") : "N/A";
    }

    public static string GamesPlayed(TeamStatsResults stats)
    {
        // n0 adds the culture's group separators with no decimals, e.g. 1234 becomes "1,234" under
        // an English culture. Null stats give "0".
        return stats != null ? string.Format("{0:n0}", stats.gamesPlayed) : "0";
    }


    #endregion

    /// <summary>
    /// For the purpose of migrating from PlayerPrefs to StoryProgress:
    /// PlayerPrefs keys that can be turned into story progress items.
    /// </summary>
    public static Dictionary<string, string> PlayerPrefsToTurnIntoStoryProgress
    {
        // The dictionary is rebuilt from PlayerPrefs on every read and maps story key to value.
        // Nothing is deleted here, because removal happens in
        // RemovePlayerPrefsInFavorOfStoryProgress.
        get
        {
            var dict = new Dictionary<string, string>();

            ValidateKey(dict, "fte.mainmenu.store", StoryProgressKeys.SeenStoreFTE);
            ValidateKey(dict, "fte.startinglineup.first", StoryProgressKeys.BattingLineupFTE);
            // Uses the enum member's name as the PlayerPrefs key.
            ValidateKey(dict, FTEPanel.State.FirstTraining.ToString(), StoryProgressKeys.trainingFTE);
            
            foreach (AppConfigVars.Advertisement.AdViewLimit viewLimit in AppConfigRepository.instance.AppConfigVars.advertisement.adViewLimits)
            {
                // The value is read with GetString for each ad-view limit id. An id that appears
                // twice would hit the same story key, and Dictionary.Add would throw.
                SaveAndRemoveKey(dict, PlayerPrefsKey.GetAdViewLimitDataViews(viewLimit.id), StoryProgressKeys.GetAdViewLimitDataViews(viewLimit.id), PlayerPrefs.GetString(PlayerPrefsKey.GetAdViewLimitDataViews(viewLimit.id)));
                SaveAndRemoveKey(dict, PlayerPrefsKey.GetAdViewLimitDataSkips(viewLimit.id), StoryProgressKeys.GetAdViewLimitDataSkips(viewLimit.id), PlayerPrefs.GetString(PlayerPrefsKey.GetAdViewLimitDataSkips(viewLimit.id)));
            }

            return dict;
        }
    }

    /// <summary>
    /// Deletes a PlayerPrefs key only when its story key is in dict, so it should get the
    /// dictionary built by PlayerPrefsToTurnIntoStoryProgress. Keys absent from dict stay in
    /// PlayerPrefs.
    /// </summary>
    public static void RemovePlayerPrefsInFavorOfStoryProgress(Dictionary<string, string> dict)
    {
        if (dict.ContainsKey(StoryProgressKeys.SeenStoreFTE))
        {
            PlayerPrefsHelper.RemovePref("fte.mainmenu.store");
        }

        if (dict.ContainsKey(StoryProgressKeys.BattingLineupFTE))
        {
            PlayerPrefsHelper.RemovePref("fte.startinglineup.first");
        }

        foreach (AppConfigVars.Advertisement.AdViewLimit viewLimit in AppConfigRepository.instance.AppConfigVars.advertisement.adViewLimits)
        {
            if (dict.ContainsKey(StoryProgressKeys.GetAdViewLimitDataViews(viewLimit.id)))
            {
                PlayerPrefsHelper.RemovePref(PlayerPrefsKey.GetAdViewLimitDataViews(viewLimit.id));
            }
            if (dict.ContainsKey(StoryProgressKeys.GetAdViewLimitDataSkips(viewLimit.id)))
            {
                PlayerPrefsHelper.RemovePref(PlayerPrefsKey.GetAdViewLimitDataSkips(viewLimit.id));
            }
        }
    }

    #endregion Utility Methods

    #region Member Variables
    /// <summary>
    /// Every other state accessor goes through this instance.
    /// </summary>
    private static ApplicationSession Session
    {
        get { return ApplicationSession.Instance; }
    }

    /// <summary>
    /// The setter is used only by HandleInitialData when no user exists yet.
    /// </summary>
    private static User ActiveUser
    {
        get { return Session.activeUser; }
        set { Session.activeUser = value; }
    }

    private static SystemSettingsResult Settings
    {
        get { return Session.settings; }
    }

    /// <summary>
    /// Null-safe counterpart of ActiveUser.userResult, returning null before any user is loaded.
    /// </summary>
    public static UserResult CurrentUserResult
    {
        get
        {
            if(ActiveUser == null)
            {
                return null;
            }
            return ActiveUser.userResult;
        }
    }

    static UserVipStatusResult VipStatus
    {
        get { return Session.vipStatus; }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// The bundle flag changes only when the result carries a purchased value and a bundle with the
    /// result's sku is known. Otherwise it returns silently.
    /// </summary>
    static void UpdateBundleDef(SettlePurchaseResult result)
    {
        if(result.purchased == null)
        {
            return;
        }

        BundleDefResult bundle = Session.bundleDefs.Find(bd => bd.sku == result.sku);

        if(bundle == null)
        {
            return;
        }

        bundle.purchased = result.purchased;
    }

    /// <summary>
    /// Only a change in points counts as a VIP change, e.g. 100 to 150 fires while equal points do
    /// not. A null on either side suppresses the event.
    /// </summary>
    static void CheckVipStatusChange(UserVipStatusResult oldStatus, UserVipStatusResult newStatus)
    {
        if(oldStatus == null || newStatus == null)
        {
            return;
        }

        if(oldStatus.points == newStatus.points)
        {
            return;
        }

        OnVipUpdate(oldStatus, newStatus);
    }
    #endregion


    /// <summary>
    /// This method is to migrate from playerPrefs to storyProgress
    /// </summary>
    private static void ValidateKey(Dictionary<string, string> dict, string playerPrefsKey, string storyKey)
    {
        // Migrates only flags stored as exactly 1 and not yet present in story progress, so a key
        // that was already migrated is not added again.
        if (PlayerPrefs.HasKey(playerPrefsKey) &&
                PlayerPrefs.GetInt(playerPrefsKey, 0) == 1 &&
                !StoryProgressHelper.HasKey(storyKey))
        {
            // The value added here is always "1", because the condition above requires GetInt to
            // return 1.
            dict.Add(storyKey, (PlayerPrefs.GetInt(playerPrefsKey)).ToString());
        }
    }

    /// <summary>
    /// Adds the given value when the PlayerPrefs key exists and does nothing otherwise.
    /// Dictionary.Add throws if storyKey is already present.
    /// </summary>
    private static void SaveAndRemoveKey(Dictionary<string, string> dict, string playerPrefsKey, string storyKey, string value)
    {
        if(!PlayerPrefs.HasKey(playerPrefsKey))
        {
            return;
        }

        dict.Add(storyKey, value);
    }
}
