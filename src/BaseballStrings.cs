/// <summary>
/// Publishes the game's user-facing texts as static read-only properties, each of which passes a
/// fixed dotted key to GetExpandedString, which forwards it to StringTable.GetExpandedString.
/// Nothing is cached in this class, so every read performs a fresh lookup and returns whatever the
/// string table holds at that moment. Keys are grouped by their first segment (training, buff,
/// game, time, currency, request, login, misc, options, outcome, umpire, attribute, leagues), and
/// the property names follow the same grouping. Two helpers, GetCurrencyString and GetLevelString,
/// combine these properties with numbers to build labels such as prices and level tags.
/// </summary>
public class BaseballStrings
{ 
    /// <summary>
    /// Titles for the trainer screens. Each getter re-runs the table lookup on every access, so a
    /// caller that reads the same text many times in a frame repeats that work.
    /// </summary>
    public static string trainerFastCompleteTitle { get { return GetExpandedString("training.trainerFastCompleteTitle"); } }
    public static string trainerTrainingCompleteTitle { get { return GetExpandedString("training.trainerTrainingCompleteTitle"); } }
    public static string trainerPurchaseTrainerTitle { get { return GetExpandedString("training.trainerPurchaseTrainerTitle"); } }
    /// <summary>
    /// The key here is "training.trainerInactiveTitle", which does not follow the property name
    /// word for word, so search by the key when tracing where this text is defined.
    /// </summary>
    public static string trainerTrainingInactiveTitle { get { return GetExpandedString("training.trainerInactiveTitle"); } }
    /// <summary>
    /// Category names for the five training categories: vision, power, luck, focus and speed.
    /// </summary>
    public static string trainerCategoryVision { get { return GetExpandedString("training.categoryVision"); } }
    public static string trainerCategoryPower { get { return GetExpandedString("training.categoryPower"); } }
    public static string trainerCategoryLuck { get { return GetExpandedString("training.categoryLuck"); } }
    public static string trainerCategoryFocus { get { return GetExpandedString("training.categoryFocus"); } }
    public static string trainerCategorySpeed { get { return GetExpandedString("training.categorySpeed"); } }
    /// <summary>
    /// Labels for the points display and for the purchase prompt that offers a training item.
    /// </summary>
    public static string trainerPointsTitle { get { return GetExpandedString("training.pointsTitle"); } }
    public static string trainerPurchaseItemTitle { get { return GetExpandedString("training.purchaseItemTitle"); } }
    public static string trainerPurchaseItemMessage { get { return GetExpandedString("training.purchaseItemMessage"); } }
    public static string trainerPurchaseItemSubtitle { get { return GetExpandedString("training.purchaseItemSubtitle"); } }
    /// <summary>
    /// Subtitles shown when the player must first pick an attribute or a training item. Their keys
    /// use the short forms "training.selectAttribute" and "training.selectTrainingItem".
    /// </summary>
    public static string trainerSelectAttributeSubtitle { get { return GetExpandedString("training.selectAttribute"); } }
    public static string trainerSelectTrainingItemSubtitle { get { return GetExpandedString("training.selectTrainingItem"); } }
    
    /// <summary>
    /// Names of buff effects, split into batting effects (luck, vision, power, home run helper) and
    /// pitching effects (focus, speed, luck, strike zoned).
    /// </summary>
    public static string buffEffectBattingLuck { get { return GetExpandedString("buff.battingLuck"); } }
    public static string buffEffectBattingVision { get { return GetExpandedString("buff.battingVision"); } }
    public static string buffEffectBattingPower { get { return GetExpandedString("buff.battingPower"); } }
    public static string buffEffectHomeRunHelper { get { return GetExpandedString("buff.homeRunHelper"); } }
    public static string buffEffectPitchingFocus { get { return GetExpandedString("buff.pitchingFocus"); } }
    public static string buffEffectPitchingSpeed { get { return GetExpandedString("buff.pitchingSpeed"); } }
    public static string buffEffectPitchingLuck { get { return GetExpandedString("buff.pitchingLuck"); } }
    public static string buffEffectStrikeZoned { get { return GetExpandedString("buff.strikeZoned"); } } 
    
    /// <summary>
    /// Role names a player can hold in a game: franchise, batter or pitcher.
    /// </summary>
    public static string gamePlayerRoleFranchise { get { return GetExpandedString("game.playerRoleFranchise"); } }
    public static string gamePlayerRoleBatter { get { return GetExpandedString("game.playerRoleBatter"); } }
    public static string gamePlayerRolePitcher { get { return GetExpandedString("game.playerRolePitcher"); } }
    
    /// <summary>
    /// Short unit label for minutes. Callers append or format it next to their own number, because
    /// no helper here combines the two.
    /// </summary>
    public static string timeMinutesShort { get { return GetExpandedString("time.minutesShort"); } }
    
    /// <summary>
    /// Each currency has a plural title and a single title. GetCurrencyString chooses between them,
    /// so callers that build prices should use that helper rather than these properties.
    /// </summary>
    public static string currencyBasicTitle { get { return GetExpandedString("currency.basicTitle"); } }
    public static string currencyPremiumTitle { get { return GetExpandedString("currency.premiumTitle"); } }
    public static string currencyBasicSingleTitle { get { return GetExpandedString("currency.basicSingleTitle"); } }
    public static string currencyPremiumSingleTitle { get { return GetExpandedString("currency.premiumSingleTitle"); } }
    
    /// <summary>
    /// Builds "&lt;price&gt; &lt;currency name&gt;" and uses the single title only when price is
    /// exactly 1. Any other value, including 0 and negatives, gets the plural title. For example,
    /// (1, Basic) gives "1 " followed by the basicSingleTitle text, and (5, Premium) gives "5 "
    /// followed by the premiumTitle text.
    /// </summary>
    public static string GetCurrencyString(int price, CurrencyType currency)
    {
        string formatStr = "{0} {1}";
        string currencyStr = string.Empty;
        
        // A CurrencyType that matches neither case leaves currencyStr empty, so the result is just
        // the number with a trailing space, such as "5 ".
        switch(currency)
        {
        case CurrencyType.Basic: currencyStr = price == 1 ? currencyBasicSingleTitle : currencyBasicTitle; break;
        case CurrencyType.Premium: currencyStr = price == 1 ? currencyPremiumSingleTitle : currencyPremiumTitle; break;
        }
        
        // The int is formatted with the default int formatting of the current culture and carries
        // no thousands separator.
        return string.Format(formatStr, price, currencyStr);
    }   
    
    /// <summary>
    /// Returns the level number, optionally preceded by the miscLevelAbbreviated text with no
    /// separator in between. For example, level 7 gives "7" by default, or the abbreviation
    /// directly followed by "7" when prependLevelStr is true. Any space between them must come from
    /// the table text itself.
    /// </summary>
    public static string GetLevelString(int level, bool prependLevelStr = false)
    {
        string formatStr = "{0}{1}";
        // The conditional operator evaluates only the chosen branch, so the abbreviation is looked
        // up only when prependLevelStr is true.
        string levelStr = prependLevelStr ? miscLevelAbbreviated : string.Empty;
        
        return string.Format(formatStr, levelStr, level.ToString());
    }   

    /// <summary>
    /// Generic title for request dialogs. The groups below give each training request a subtitle, a
    /// success message and a failure message.
    /// </summary>
    public static string requestTitle { get { return GetExpandedString("request.executeRequestTitle"); } }

    public static string requestTrainingItemSubtitle { get { return GetExpandedString("request.trainingItemSubtitle"); } }
    public static string requestTrainingItemSuccessMessage { get { return GetExpandedString("request.trainingItemSuccessMessage"); } }
    public static string requestTrainingItemFailedMessage { get { return GetExpandedString("request.trainingItemFailedMessage"); } }
    /// <summary>
    /// A separate failure text for the case where the training item request fails because of the
    /// trainer rather than in general.
    /// </summary>
    public static string requestTrainingItemFailedInvalidTrainerMessage { get { return GetExpandedString("request.trainingItemFailedInvalidTrainerMessage"); } }

    public static string requestTrainingPurchaseTrainerSubtitle { get { return GetExpandedString("request.trainingPurchaseTrainerSubtitle"); } }
    public static string requestTrainingPurchaseTrainerFailureMessage { get { return GetExpandedString("request.trainingPurchaseTrainerFailureMessage"); } }
    public static string requestTrainingPurchaseTrainerSuccessMessage { get { return GetExpandedString("request.trainingPurchaseTrainerSuccessMessage"); } }

    /// <summary>
    /// Texts for finishing training. The keys spell the word "Finish" even where the property names
    /// differ, so look up these entries in the table by key.
    /// </summary>
    public static string requestTrainingFinishTrainingSubtitle { get { return GetExpandedString("request.trainingFinishTrainingSubtitle"); } }
    public static string requestTrainingFinsihTrainingSuccessMessage { get { return GetExpandedString("request.trainingFinishTrainingSuccessMessage"); } }
    public static string requestTrainingFinsihTrainingFailureMessage { get { return GetExpandedString("request.trainingFinishTrainingFailureMessage"); } }

    /// <summary>
    /// Texts for the complete-training request, kept apart from the finish-training texts above by
    /// distinct keys.
    /// </summary>
    public static string requestTrainingCompleteTrainingSubtitle { get { return GetExpandedString("request.trainingCompleteTrainingSubtitle"); } }
    public static string requestTrainingCompleteTrainingSuccessMessage { get { return GetExpandedString("request.trainingCompleteTrainingSuccessMessage"); } }
    public static string requestTrainingCompleteTrainingFailureMessage { get { return GetExpandedString("request.trainingCompleteTrainingFailureMessage"); } }

    /// <summary>
    /// Texts for the request that selects a training milestone.
    /// </summary>
    public static string requestSelectTrainingMilestoneSubtitle { get { return GetExpandedString("request.selectTrainingMilestoneSubtitle"); } }
    public static string requestSelectTrainingMilestoneSuccessMessage { get { return GetExpandedString("request.selectTrainingMilestoneSuccessMessage"); } }
    public static string requestSelectTrainingMilestoneFailureMessage { get { return GetExpandedString("request.selectTrainingMilestoneFailureMessage"); } }

    /// <summary>
    /// Prompts used on the login and sign-up forms: team name, email, password and password
    /// confirmation.
    /// </summary>
    public static string loginNameYourTeam { get { return GetExpandedString("login.nameYourTeam"); } }
    public static string loginEnterEmail { get { return GetExpandedString("login.enterEmail"); } }
    public static string loginEnterPassword { get { return GetExpandedString("login.enterPassword"); } }
    public static string loginConfirmPassword { get { return GetExpandedString("login.confirmPassword"); } }

    /// <summary>
    /// Miscellaneous short texts shared across screens.
    /// </summary>
    public static string miscDefault { get { return GetExpandedString("misc.default"); } }
    public static string miscLevel { get { return GetExpandedString("misc.level"); } }
    public static string miscInvalidPlaceholderString { get { return GetExpandedString("misc.invalidPlaceholderString"); } }
    public static string miscNext { get { return GetExpandedString("misc.next"); } }
    public static string miscPlayBall { get { return GetExpandedString("misc.playBall"); } }
    
    /// <summary>
    /// Each pair offers a singular and a multiple form. No helper in this class chooses between
    /// them, so callers pick the form from their own count.
    /// </summary>
    public static string miscRbiScored { get { return GetExpandedString("misc.rbiScored"); } }
    public static string miscRbiScoredMultiple {get { return GetExpandedString("misc.rbiScoredMultiple"); } }
    public static string miscRunScored{get { return GetExpandedString("misc.runScored"); } }
    public static string miscRunScoredMultiple { get { return GetExpandedString("misc.runScoredMultiple"); } }
    
    /// <summary>
    /// Variants of the run texts for use during a game. Like the pairs above, these leave the
    /// singular or plural choice to the caller.
    /// </summary>
    public static string miscRunScoredInGame { get { return GetExpandedString("misc.runScoredInGame"); } }
    public static string miscRunScoredMultipleInGame { get { return GetExpandedString("misc.runScoredMultipleInGame"); } }
    
    /// <summary>
    /// Used by GetLevelString as the optional prefix in front of a level number.
    /// </summary>
    public static string miscLevelAbbreviated { get { return GetExpandedString("misc.levelAbbreviated"); } }

    /// <summary>
    /// Labels for the sound and music volume options.
    /// </summary>
    public static string optionsSoundVolume { get { return GetExpandedString("options.soundVolume"); } } 
    public static string optionsMusicVolume { get { return GetExpandedString("options.musicVolume"); } } 

    /// <summary>
    /// One label for each play outcome, including outcomeNone for the case with no outcome. The
    /// keys sit under "outcome.".
    /// </summary>
    public static string outcomeNone { get { return GetExpandedString("outcome.none"); } }
    public static string outcomeBall { get { return GetExpandedString("outcome.ball"); } }
    public static string outcomeStrike { get { return GetExpandedString("outcome.strike"); } }
    public static string outcomeFoulBall { get { return GetExpandedString("outcome.foulBall"); } }
    public static string outcomeFieldingOut { get { return GetExpandedString("outcome.fieldingOut"); } }
    public static string outcomeDoublePlay { get { return GetExpandedString("outcome.doublePlay"); } }
    public static string outcomeSingle { get { return GetExpandedString("outcome.single"); } }
    public static string outcomeDouble { get { return GetExpandedString("outcome.double"); } }
    public static string outcomeTriple { get { return GetExpandedString("outcome.triple"); } }
    public static string outcomeHomeRun { get { return GetExpandedString("outcome.homeRun"); } }
    public static string outcomeSacrificeFly { get { return GetExpandedString("outcome.sacrificeFly"); } }
    public static string outcomeError { get { return GetExpandedString("outcome.error"); } }
    public static string outcomeWalk { get { return GetExpandedString("outcome.walk"); } }
    public static string outcomeStrikeOut { get { return GetExpandedString("outcome.strikeOut"); } }
    public static string outcomeBunt { get { return GetExpandedString( "outcome.bunt" ); } }
    public static string outcomeGrandSlam { get { return GetExpandedString( "outcome.grandSlam" ); } }
    public static string outcomeTriplePlay{ get { return GetExpandedString( "outcome.triplePlay" ); } }
    public static string outcomeWildPitch{ get { return GetExpandedString( "outcome.wildPitch" ); } }
    public static string outcomePassedBall{ get { return GetExpandedString( "outcome.passedBall" ); } }

    /// <summary>
    /// Umpire call texts for safe and out.
    /// </summary>
    public static string umpireSafe { get { return GetExpandedString("umpire.safe"); } }
    public static string umpireOut { get { return GetExpandedString("umpire.out"); } }

    /// <summary>
    /// Attribute names are keyed under "attribute.batter." and "attribute.pitcher.". The pitcher's
    /// third attribute uses the key "mojo", while the buff and training groups use separate luck
    /// keys, so these are distinct table entries.
    /// </summary>
    public static string attributeBattingVision { get { return GetExpandedString("attribute.batter.vision"); } }
    public static string attributeBattingPower { get { return GetExpandedString("attribute.batter.power"); } }
    public static string attributeBattingLuck { get { return GetExpandedString("attribute.batter.luck"); } }
    public static string attributePitchingFocus { get { return GetExpandedString("attribute.pitcher.focus"); } }
    public static string attributePitchingSpeed { get { return GetExpandedString("attribute.pitcher.speed"); } }
    public static string attributePitchingMojo { get { return GetExpandedString("attribute.pitcher.mojo"); } }

    /// <summary>
    /// Description texts reuse each attribute's key with ".desc" appended, so adding an attribute
    /// means adding both keys to the table.
    /// </summary>
    public static string attributeBattingVisionDesc { get { return GetExpandedString("attribute.batter.vision.desc"); } }
    public static string attributeBattingPowerDesc { get { return GetExpandedString("attribute.batter.power.desc"); } }
    public static string attributeBattingLuckDesc { get { return GetExpandedString("attribute.batter.luck.desc"); } }
    public static string attributePitchingFocusDesc { get { return GetExpandedString("attribute.pitcher.focus.desc"); } }
    public static string attributePitchingSpeedDesc { get { return GetExpandedString("attribute.pitcher.speed.desc"); } }
    public static string attributePitchingMojoDesc { get { return GetExpandedString("attribute.pitcher.mojo.desc"); } }

    /// <summary>
    /// League division names run from amateurIII up to hallOfFame, with each tier listed III, II,
    /// I. The listing order is the only order given here, since this class defines no numeric rank.
    /// </summary>
    public static string leagueDivisionAmateurIII { get { return GetExpandedString("leagues.division.amateurIII"); } }
    public static string leagueDivisionAmateurII { get { return GetExpandedString("leagues.division.amateurII"); } }
    public static string leagueDivisionAmateurI { get { return GetExpandedString("leagues.division.amateurI"); } }
    public static string leagueDivisionAIII { get { return GetExpandedString("leagues.division.AIII"); } }
    public static string leagueDivisionAII { get { return GetExpandedString("leagues.division.AII"); } }
    public static string leagueDivisionAI { get { return GetExpandedString("leagues.division.AI"); } }
    public static string leagueDivisionAAIII { get { return GetExpandedString("leagues.division.AAIII"); } }
    public static string leagueDivisionAAII { get { return GetExpandedString("leagues.division.AAII"); } }
    public static string leagueDivisionAAI { get { return GetExpandedString("leagues.division.AAI"); } }
    public static string leagueDivisionAAAIII { get { return GetExpandedString("leagues.division.AAAIII"); } }
    public static string leagueDivisionAAAII { get { return GetExpandedString("leagues.division.AAAII"); } }
    public static string leagueDivisionAAAI { get { return GetExpandedString("leagues.division.AAAI"); } }
    public static string leagueDivisionMinorsIII { get { return GetExpandedString("leagues.division.minorsIII"); } }
    public static string leagueDivisionMinorsII { get { return GetExpandedString("leagues.division.minorsII"); } }
    public static string leagueDivisionMinorsI { get { return GetExpandedString("leagues.division.minorsI"); } }
    public static string leagueDivisionMajorsIII { get { return GetExpandedString("leagues.division.majorsIII"); } }
    public static string leagueDivisionMajorsII { get { return GetExpandedString("leagues.division.majorsII"); } }
    public static string leagueDivisionMajorsI { get { return GetExpandedString("leagues.division.majorsI"); } }
    public static string leagueDivisionAllStarIII { get { return GetExpandedString("leagues.division.allStarIII"); } }
    public static string leagueDivisionAllStarII { get { return GetExpandedString("leagues.division.allStarII"); } }
    public static string leagueDivisionAllStarI { get { return GetExpandedString("leagues.division.allStarI"); } }
    public static string leagueDivisionHallOfFame { get { return GetExpandedString("leagues.division.hallOfFame"); } }

    /// <summary>
    /// Every property above goes through this one private method, so changing how all texts are
    /// looked up needs an edit only here.
    /// </summary>
    private static string GetExpandedString(string stringId)
    {
        return StringTable.GetExpandedString(stringId);
    }
}
