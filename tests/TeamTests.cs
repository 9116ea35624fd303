/*
 * Drives the team hub through a host process and checks what it prints. Each test starts a fresh
 * test game and server, walks from the title into the hub with the shared helpers, then clicks,
 * drags and types by sending commands. HostSession.Until is the core step: it sends commands, then
 * matches only output after its previous match. Each wait therefore consumes the screen text it
 * returns, and later waits see only newer text. Most tests open a second host for the same device
 * and data folder to check that a change survives a restart, and every session ends by asserting
 * no exception was printed.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The team hub's jobs through the host program, each kept by the server and shown again by a second start.</summary>
public class TeamTests
{
    /// <summary>Past the title: its fade-out is ended once the loading has started it.</summary>
    static void Title(HostSession player)
    {
        // Until consumes the output up to the title panel's listing, so the next wait looks only
        // at what is printed after the title appears.
        player.Until("panel TitlePanel");
        player.Send("send TitlePanel OnFinishedLogoFlow");
        // Waiting for the fade-out tween's log line makes the fade-out finish event arrive after
        // the fade-out has begun, rather than sending both events together.
        player.Until("FadeOut: Begin Tween");
        player.Send("send TitlePanel OnFinishedFadeOut");
    }

    /// <summary>From the start to the roster hub of the seeded team.</summary>
    static void Hub(HostSession player)
    {
        // Title, Menu and the roster click must run in this order, since each wait starts where
        // the previous one stopped.
        Title(player);
        Menu(player);
        // The trailing newline matches the lineup button only when it is listed without a suffix
        // such as " (disabled)", so the hub's buttons are ready.
        player.Until("button lineupButton\n", "click rosterButton");
    }

    /// <summary>Waits for the menu's buttons, closing the store hint the first menu shows.</summary>
    static void Menu(HostSession player)
    {
        // Each pass takes the next listing that reaches the XP button. A listing with the store
        // hint's close button gets a click and another pass, even if the roster button also shows.
        // The loop ends only when a listing shows an enabled roster button.
        for (int i = 0; i < 40; i++)
        {
            string menu = player.Until("button xpProgressButton");
            if (menu.Contains("button storeFTE/fteStoreCloseButton")) player.Send("click fteStoreCloseButton");
            else if (menu.Contains("button rosterButton\n")) return;
        }
        // Forty listings without an enabled roster button fail the test; each Until call can also
        // fail on its own after 60 seconds without the XP button.
        throw new Xunit.Sdk.XunitException("the menu's buttons never came on");
    }

    /// <summary>Looks at the screen until the listing up to the given line matches the pattern; returns that listing.</summary>
    static string UntilListing(HostSession player, string endLine, string pattern)
    {
        // The pattern runs as a Regex on the listing, so "." skips newlines and "(.*\n)*" spans
        // any number of whole lines.
        return UntilListing(player, endLine, listing => Regex.IsMatch(listing, pattern));
    }

    /// <summary>
    /// Each try consumes one listing up to endLine and tests only that part, and older output is
    /// never checked again. The predicate therefore sees the screen as it was at that refresh.
    /// After 40 failing listings it throws.
    /// </summary>
    static string UntilListing(HostSession player, string endLine, System.Func<string, bool> shows)
    {
        for (int i = 0; i < 40; i++)
        {
            string listing = player.Until(endLine);
            if (shows(listing)) return listing;
        }
        throw new Xunit.Sdk.XunitException("never shown as expected up to: " + endLine);
    }

    /// <summary>
    /// Two host processes share one test game. The first makes the changes; the second starts over
    /// on the same device and data folder and checks that they are still there.
    /// </summary>
    [Fact]
    public void TheLineupThePitchingStartAndARelieverChangeByDragAndStay()
    {
        using (var game = new TestGame())
        {
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button LeftButton", "click lineupButton");
                // Each Until sends its click first and then waits, so the listing it returns is
                // the screen after the click.
                player.Until("button inactiveGrid/zzzzStore/ButtonStore", "click RightButton");
                // A reserve takes second base; the batter there goes to the reserves.
                player.Send("drag Ike Mercer secondBaseContainer");
                // The dragged reserve's entry appearing in the second base container shows the
                // drop took effect before the lineup is left.
                player.Until("button secondBaseContainer/containerGrid/Player0");
                // Leaving the lineup is confirmed by the custom event line the changed batting
                // order logs.
                player.Until("[Kontagent] customEvent BattingOrderChanged", "click back/button");

                player.Until("button inactivePitcherSlot/containerGrid/ZZZZStore/ButtonStore", "click LeftButton");
                player.Send("drag Dale Voss starterPitcherSlot");
                // Dragging onto the starter slot opens a confirmation naming both pitchers;
                // Continue must be clicked before the relief slot can take a drop.
                Assert.Contains("Dale Voss takes over from Sam Keller", player.Until("button ButtonContinue"));
                player.Until("panel RosterPitchersPanel", "click ButtonContinue");
                player.Send("drag Rico Vance reliefPitcher1Slot");
                // The regex checks the order on screen: the new starter, then the new reliever,
                // then the next pitcher, with any lines between them.
                UntilListing(player, "ZZZZStore/ButtonStore", "playerName: Dale Voss\n(.*\n)*  label playerName: Rico Vance\n(.*\n)*  label playerName: Walt Crane");
                // The second slot has its own starter; the team owns no third.
                Assert.Contains("toggle Toggle_Lineup3: off (disabled)", player.Until("label playerName: Gus Lindqvist", "click Toggle_Lineup2"));
                player.Until("button LeftButton", "click back/button");
                // Output holds everything this process printed, so an exception logged at any
                // earlier step fails the test.
                Assert.DoesNotContain("Exception", player.Output);
            }
            // A new process for the same device, so the lineup must come from what the first
            // session saved.
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button LeftButton", "click lineupButton");
                string field = player.Until("button inactiveGrid/zzzzStore/ButtonStore", "click RightButton");
                // The 2B position label may be followed by up to three other labels before the
                // player name, and that name must be the reserve dragged there.
                Assert.Matches(@"position: 2B\n(  label [^\n]*\n){0,3}  label playerName: Ike Mercer", field);
                player.Until("button LeftButton", "click back/button");
                player.Send("click LeftButton");
                // Compared with the first session, the replaced starter now also follows in the
                // list.
                UntilListing(player, "ZZZZStore/ButtonStore", "playerName: Dale Voss\n(.*\n)*  label playerName: Rico Vance\n(.*\n)*  label playerName: Walt Crane\n(.*\n)*  label playerName: Sam Keller");
                Assert.DoesNotContain("Exception", player.Output);
            }
        }
    }

    [Fact]
    public void TrainingWithTwoVisionCardsRaisesTheLevelAndUsesTheCards()
    {
        using (var game = new TestGame())
        {
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button RightButton", "click trainingButton");
                player.Until("label playerName: Avery", "click RightButton");
                player.Until("area cardGrid/TrainingCard(Clone)_1_001", "click Avery");
                // The vision filter leaves the two vision cards.
                player.Send("click BattingButtons/ButtonVision");
                // The filter counts as applied only when the listing shows the selection counter
                // and exactly two card names.
                UntilListing(player, "button ButtonStore", listing => listing.Contains("label selectedCount") && Regex.Matches(listing, "label cardName: ").Count == 2);
                player.Send("click cardGrid/TrainingCard(Clone)_1_000");
                player.Send("click cardGrid/TrainingCard(Clone)_1_001");
                // Both clicks are sent without waiting between them; the counter reaching 2 of 5
                // confirms that both cards were selected.
                player.Until("label selectedCount: 2 / 5");
                player.Until("button ButtonTrain", "click next/button");
                // 40 points on 40 of 75: vision goes from 31 to 32 with 5 toward the next level.
                player.Until("label attributeProgress: 5/76", "click ButtonTrain");
                Assert.DoesNotContain("Exception", player.Output);
            }
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button RightButton", "click trainingButton");
                player.Until("label playerName: Avery", "click RightButton");
                // After the restart, the same player's sheet must show the raised value, and the
                // vision filter must count zero cards, so the used cards are gone.
                string shell = player.Until("label allButtonLabel: 4", "click Avery");
                Assert.Contains("label detailsCurrentValue: 32", shell);
                player.Until("label battingVisionButtonLabel: 0");
            }
        }
    }

    [Fact]
    public void CombiningTradesInAReserveAndABenchPlayerForTheirCost()
    {
        using (var game = new TestGame())
        {
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button RightButton", "click combineButton");
                player.Until("label playerName: Marsh", "click RightButton");
                player.Until("label cardName: Hollis", "click Marsh");
                player.Send("click Mercer");
                player.Send("click Hollis");
                // Two rookies' value at a rookie target gives the chance the server draws on.
                player.Until("label selectedCount: 2 / 4");
                // The chance label is checked before the combine is sent, so the test does not
                // depend on whether the server's draw upgrades.
                player.Until("label upgradeChance: 45%");
                // Upgraded or not, the traded players' cards are gone once the server has answered.
                player.Send("click ButtonCombine");
                // The wait ends only on a combine panel listing without the traded reserve's card,
                // which appears after the server's reply.
                UntilListing(player, "button ButtonSkills", listing => listing.Contains("panel PlayerCombinePanel") && !listing.Contains("cardName: Mercer"));
                player.Until("button LeftButton", "click ButtonContinue");
                player.Until("button lineupButton\n", "click back/button");
                // The bench player traded in has left the fielders' bench.
                player.Until("button LeftButton", "click lineupButton");
                // The fielders' page must no longer list the traded bench player.
                Assert.DoesNotContain("Hollis", player.Until("button inactiveGrid/zzzzStore/ButtonStore", "click RightButton"));
                player.Until("button LeftButton", "click back/button");
                // The currency label after returning shows the balance after the server took the
                // combine's cost.
                player.Until("label softCurrency: 24,800", "click back/button");
                Assert.DoesNotContain("Exception", player.Output);
            }
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button RightButton", "click combineButton");
                // The restarted session's combine list, read up to a later reserve, must contain
                // neither traded player.
                string reserves = player.Until("label playerName: Farris", "click RightButton");
                Assert.DoesNotContain("Mercer", reserves);
                Assert.DoesNotContain("Hollis", reserves);
            }
        }
    }

    [Fact]
    public void ASkillIsChosenKeptAndResetForCredits()
    {
        using (var game = new TestGame())
        {
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button RightButton", "click skillsButton");
                // The points tab orders the players with a skill to choose first.
                Assert.Matches(@"label playerName: Salas\n  label unusedSkillPoints: 1", player.Until("toggle Tabs/TabPoints: on", "click RightButton"));
                player.Until("area Tree/Level1/SkillTreeIconEntryUpper", "click Salas");
                // Opening the first level's upper icon shows its title before the assign button is
                // clicked.
                player.Until("label skillTitle: Sharpening Eye", "click Tree/Level1/SkillTreeIconEntryUpper");
                // The first ability's open skill is taken: its counts drop to none.
                player.Until("label Level2: 40\n  label countHighlightLabel: 0", "click ButtonAssign");
                Assert.DoesNotContain("Exception", player.Output);
            }
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("button RightButton", "click skillsButton");
                // After the restart the point is still spent, so the chosen skill was kept.
                Assert.Matches(@"label playerName: Salas\n  label unusedSkillPoints: 0", player.Until("toggle Tabs/TabPoints: on", "click RightButton"));
                player.Until("label Level2: 40\n  label countHighlightLabel: 0", "click Salas");
                player.Until("button acceptButton/button", "click ButtonReset");
                // Confirming the reset returns the point, which shows as one unselected skill.
                player.Until("label countUnselectedLabel: 1", "click acceptButton/button");
                player.Until("toggle Tabs/TabPoints: on", "click back/button");
                player.Until("button LeftButton", "click back/button");
                // A starter's speed tree shows its skills.
                player.Until("label playerName: Lindqvist", "click LeftButton");
                player.Until("area attrib2Toggle", "click Lindqvist");
                player.Send("click attrib2Toggle/toggleCollider");
                // The tree icon is clicked once a second until its title appears, because it shows
                // before it listens.
                player.ClickUntil("Tree/Level1/SkillTreeIconEntryUpper", "label skillTitle: High Heat");
                player.Until("label playerName: Lindqvist", "click back/button");
                player.Until("button LeftButton", "click back/button");
                player.Until("button lineupButton\n", "click back/button");
                // Backing out to the menu shows the credits left after the reset's charge.
                player.Until("label premiumCurrency: 130", "click back/button");
                Assert.DoesNotContain("Exception", player.Output);
            }
        }
    }

    [Fact]
    public void TheTeamIsRenamedAndGetsANewLogoAPlayerIsRenamedAndTooFewCreditsAreRefused()
    {
        using (var game = new TestGame())
        {
            using (var player = game.Host("device-0001"))
            {
                Hub(player);
                player.Until("input teamNameInput: Harbor Hawks", "click editTeamButton");
                // Typing a new name enables the currency edit button; the trailing newline
                // excludes its disabled form.
                player.Until("button EditButtons/ButtonEditCurrency\n", "type teamNameInput Sea Hawks");
                player.Until("label teamName: Sea Hawks", "click ButtonEditCurrency");
                // An empty name is refused before any request.
                player.Until("button EditButtons/ButtonEditCurrency\n", "type teamNameInput");
                // Clearing the field and submitting shows the refusal message, and the dialog's
                // first button dismisses it.
                player.Until("Please enter a team name and a city.", "click ButtonEditCurrency");
                player.Until("input teamNameInput: Sea Hawks", "click Button_0");
                // The logo entry is waited for in the logo grid before it is clicked; saving then
                // returns to the edit form.
                player.Until("area logoContainerGrid/10/Grid/Logo_TORRIFEN_simple_c", "click ButtonChangeLogo");
                player.Send("click Logo_TORRIFEN_simple_c");
                player.Until("input teamCityInput: Bayport", "click ButtonSave");

                player.Send("click back/button");
                player.Until("button LeftButton", "click lineupButton");
                player.Until("button catcherContainer/containerGrid/RosterEntryBig(Clone)/PlayerInfo", "click RightButton");
                player.Until("label attribTitle: AVG", "click catcherContainer/containerGrid/RosterEntryBig(Clone)/PlayerInfo");
                // The purchase button stays disabled until both names are typed.
                player.Until("button ButtonPurchase (disabled)", "click renameButton");
                player.Send("type firstNameInput Lou");
                player.Send("type lastNameInput Ortiz");
                player.Until("label playerName: Lou Ortiz", "click ButtonPurchase");
                Assert.DoesNotContain("Exception", player.Output);
            }
            // The server's initial data, read as compact JSON outside any host session, must carry
            // the chosen logo.
            Assert.Contains("\"logoSku\":\"TORRIFEN_simple_c\"", game.Call("device-0001", "getInitialData").ToString(Newtonsoft.Json.Formatting.None));
            // Another rename elsewhere leaves 40 credits, too few for the next one: the code offers credits instead.
            game.Call("device-0001", "renameTeam", ",\"name\":\"Bay Hawks\",\"location\":\"Bayport\",\"currencyType\":2");
            using (var player = game.Host("device-0001"))
            {
                // Hub is not used here because the team name label must be read from the menu
                // listing before the roster is opened.
                Title(player);
                Menu(player);
                // The menu listing up to the new name shows the credits left after the rename made
                // on the server.
                Assert.Contains("label premiumCurrency: 40", player.Until("label teamName: Bay Hawks"));
                player.Until("button lineupButton\n", "click rosterButton");
                player.Until("button LeftButton", "click lineupButton");
                player.Until("label playerName: Lou Ortiz", "click RightButton");
                player.Until("button LeftButton", "click back/button");
                player.Until("button editTeamButton\n", "click back/button");
                player.Until("input teamNameInput: Bay Hawks", "click editTeamButton");
                player.Until("button EditButtons/ButtonEditCurrency\n", "type teamNameInput Sea Hawks");
                // With too few credits, submitting the new name offers a purchase instead of
                // renaming; cancel returns to the form with the typed name still in place.
                player.Until("button ButtonPurchase", "click ButtonEditCurrency");
                player.Until("input teamNameInput: Sea Hawks", "click ButtonCancel");
                Assert.DoesNotContain("Exception", player.Output);
            }
        }
    }

    [Fact]
    public void AfterAHubTipTheHistoryShowsThePastGames()
    {
        using (var game = new TestGame())
        {
            // A first pack opening leaves the hub's training tip due (PackOpeningCommand sets this).
            game.Call("device-0001", "updateStoryProgress", ",\"key\":\"fte_pack\",\"value\":\"2\"");
            using (var player = game.Host("device-0001"))
            {
                Title(player);
                Menu(player);
                // The history button starts disabled while the tip is due, and visiting training
                // and coming back enables it.
                player.Until("button historyButton (disabled)", "click rosterButton");
                player.Until("button LeftButton", "click trainingButton");
                player.Until("button historyButton\n", "click back/button");
                string history = player.Until("button ButtonBack", "click historyButton");
                // Older wins at home and away, each with its own score (home - away).
                Assert.Matches(@"WIN\n  label opponentTeamLabel: Dockside Dukes\n(.*\n){2}  label scoreLabel: 4 - 3\n", history);
                Assert.Matches(@"WIN\n  label opponentTeamLabel: Mill City Millers\n(.*\n){2}  label scoreLabel: 1 - 2\n", history);
                // The opponent name and home run total are checked only for presence anywhere in
                // the history listing.
                Assert.Contains("label opponentTeamNameLabel: Cedar Gulls", history);
                Assert.Contains("label homeTotalRunsLabel: 4", history);
                player.Until("button historyButton\n", "click ButtonBack");
                Assert.DoesNotContain("Exception", player.Output);
            }
        }
    }
}
