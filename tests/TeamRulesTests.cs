/*
 * Checks the game's lineup, training, combine, skill and list-sort rules directly, without the
 * host program, on an ApplicationSession that the constructor fills in by hand. The constructor
 * sets the training and combine curves, a hand bonus table and batter milestones, plus a roster of
 * one pitcher and eleven batters. The batting order is 2 to 9 then 1, the field holds 1 to 9, the
 * bench holds 10 and 11, and batter 12 is in none of them. xUnit builds a new instance for each
 * test, so the session's settings and user are set again and one test's changes to players do not
 * carry into the next. Entry creates scene objects, which Dispose destroys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;
using Xunit;

/// <summary>The rules the team hub's jobs rest on, on a session set up as the initial data sets it.</summary>
public class TeamRulesTests : IDisposable
{
    readonly List<GameObject> entries = new List<GameObject>();

    /// <summary>
    /// Pairs up the flat numbers as x, y points, so Curve(1, 20, 99, 200) is the line from (1, 20)
    /// to (99, 200).
    /// </summary>
    static List<Point2> Curve(params float[] xy)
    {
        var points = new List<Point2>();
        for (int i = 0; i < xy.Length; i += 2) points.Add(new Point2 { x = xy[i], y = xy[i + 1] });
        return points;
    }

    /// <summary>
    /// A batter whose three batting ratings and their levels all equal level, 20 unless given.
    /// </summary>
    static PlayerResult Batter(long id, string lastName, PlayerRank rank = PlayerRank.Rookie, int level = 20)
    {
        return new PlayerResult
        {
            id = id, lastName = lastName, firstName = "", role = PlayerRole.Batter, rank = rank,
            battingVision = level, battingPower = level, battingLuck = level, bVisionLevel = level, bPowerLevel = level, bLuckLevel = level
        };
    }

    static TrainingMilestoneResult Milestone(int level, BuffEffectType a, BuffEffectType b)
    {
        // A milestone at a level offering two buffs, of which the skills test shows one choice
        // uses the milestone up.
        return new TrainingMilestoneResult { level = level, buffs = new List<BuffEffectResult> { new BuffEffectResult { effectType = a }, new BuffEffectResult { effectType = b } } };
    }

    public TeamRulesTests()
    {
        ApplicationSession.Init();
        var session = ApplicationSession.Instance;
        session.settings = new SystemSettingsResult
        {
            trainingPointsPerLevel = Curve(1, 20, 99, 200),
            trainingHandBonusTable = new Dictionary<string, double> { { "FiveOfAKind", 0.5 }, { "FourOfAKind", 0.3 }, { "FullHouse", 0.25 }, { "Flush", 0.2 } },
            batterSkills = new Dictionary<string, List<TrainingMilestoneResult>>
            {
                { "BattingVision", new List<TrainingMilestoneResult> { Milestone(32, BuffEffectType.SharpeningEye, BuffEffectType.StellarWorkout), Milestone(40, BuffEffectType.FullCountFocus, BuffEffectType.InAPinch) } },
                { "BattingPower", new List<TrainingMilestoneResult> { Milestone(32, BuffEffectType.PowerUp, BuffEffectType.OverTheWall) } },
                { "BattingLuck", new List<TrainingMilestoneResult>() }
            }
        };
        // Rank values run from 10 at x 1 to 1000 at x 7 and training values from 1 to 10, while
        // the sources multiplier climbs from 1 at one source to 1.5 at five, by 0.125 a source.
        session.CombineValueRankValues = IntCurve.FromPoints(Curve(1, 10, 7, 1000));
        session.CombineValueTrainingValues = IntCurve.FromPoints(Curve(1, 1, 10, 10));
        session.CombineNumberOfSourcesMultiplier = FloatCurve.FromPoints(Curve(1, 1, 5, 1.5f));
        // Only rookie targets get a target multiplier, a flat 1, and a chance curve, which maps a
        // summed value of 0 to 100 onto 0 to 1.
        session.CombineTargetMultipliers = new Dictionary<PlayerRank, FloatCurve> { { PlayerRank.Rookie, FloatCurve.FromPoints(Curve(0, 1, 1, 1)) } };
        session.CombineChances = new Dictionary<PlayerRank, FloatCurve> { { PlayerRank.Rookie, FloatCurve.FromPoints(Curve(0, 0, 100, 1)) } };
        var players = new List<PlayerResult> { new PlayerResult { id = 1, lastName = "Pitch", role = PlayerRole.Pitcher } };
        for (int id = 2; id <= 12; id++) players.Add(Batter(id, "Batter" + id));
        session.activeUser = new User
        {
            roster = new RosterResult
            {
                players = players, buffs = new List<BuffResult>(),
                battingLineup = new List<long> { 2, 3, 4, 5, 6, 7, 8, 9, 1 },
                fieldingLineup = new List<long> { 1, 2, 3, 4, 5, 6, 7, 8, 9 },
                bench = new List<long> { 10, 11 }
            }
        };
    }

    public void Dispose()
    {
        // Entry adds each object it creates to entries, so each one is destroyed here after its
        // test.
        foreach (var go in entries) UnityEngine.Object.DestroyImmediate(go);
    }

    static PlayerResult Player(long id) { return RosterLogic.GetPlayerById(id); }

    [Fact]
    public void ASwapPutsTheNewPlayerInTheOldOnesBattingSlotAndAtThePositionOnCopies()
    {
        var lineups = new LineupLogic();
        // Catcher (fielding index 1) Batter2 bats first; Batter12 takes both his places.
        lineups.ReplacePlayerInLineups(PlayerPosition.Catcher, Player(2), Player(12));
        Assert.Equal(new long[] { 12, 3, 4, 5, 6, 7, 8, 9, 1 }, lineups.battingLineup);
        Assert.Equal(new long[] { 1, 12, 3, 4, 5, 6, 7, 8, 9 }, lineups.fieldingLineup);
        // Mapping the new player's fielding index back gives Catcher, since index 1 is the
        // catcher's place.
        Assert.Equal(PlayerPosition.Catcher, LineupLogic.LineupIndexToPosition(lineups.fieldingLineup.IndexOf(12)));
        Assert.True(lineups.hasChanged);
        Assert.Equal(2, ApplicationSession.Instance.activeUser.roster.battingLineup[0]);

        // Bench slots count from one; one past the bench's end adds the player.
        lineups.ReplacePlayerOnBench(2, Player(2));
        // Slot 2 is index 1, so Batter2 replaces Batter11; the bench still has two entries, so
        // slot 3 is past its end and Batter7 is appended.
        lineups.ReplacePlayerOnBench(3, Player(7));
        Assert.Equal(new long[] { 10, 2, 7 }, lineups.bench);
        Assert.Equal(new long[] { 10, 11 }, ApplicationSession.Instance.activeUser.roster.bench);
    }

    [Fact]
    public void TrainingPointsFollowTheCurveAndAHandPaysItsBonus()
    {
        Assert.Equal(20, TrainingLogic.GetTrainingPoints(1));
        // Level 31 lies 30 of 98 steps along the line, 20 + 30 × 180 / 98 ≈ 75.1, expected as 75;
        // level 2 gives about 21.84 and counts as 21 in the total below, so fractions are dropped
        // rather than rounded.
        Assert.Equal(75, TrainingLogic.GetTrainingPoints(31));
        // Levels 0 and 1 both hold the curve's first value, 2 lies on the line.
        Assert.Equal(20 + 20 + 21, TrainingLogic.GetTrainingPointsTotal(3));

        Func<TrainingCardAttribute, int, TrainingCardResult> card = (attribute, value) => new TrainingCardResult { attribute = attribute, value = value };
        var v = TrainingCardAttribute.BattingVision;
        var p = TrainingCardAttribute.BattingPower;
        // Three matching cards pay nothing, because the table has no entry for three of a kind.
        Assert.Equal(0f, TrainingLogic.GetCardHandBonusMultiplier(new List<TrainingCardResult> { card(v, 20), card(v, 20), card(v, 20) }));
        // Four cards sharing the value 20 count as four of a kind although their attributes
        // differ, and the mixed attributes rule out a flush: 0.3.
        Assert.Equal(0.3f, TrainingLogic.GetCardHandBonusMultiplier(new List<TrainingCardResult> { card(v, 20), card(p, 20), card(v, 20), card(p, 20) }), 3);
        // Three 20s and two 10s make a full house, 0.25, whatever their attributes.
        Assert.Equal(0.25f, TrainingLogic.GetCardHandBonusMultiplier(new List<TrainingCardResult> { card(v, 20), card(p, 20), card(p, 20), card(v, 10), card(p, 10) }), 3);
        // Five alike in value and attribute: five of a kind plus a flush, not also four of a kind.
        Assert.Equal(0.7f, TrainingLogic.GetCardHandBonusMultiplier(Enumerable.Repeat(card(v, 20), 5).ToList()), 3);
        // A combo card is no part of a flush.
        var combo = new List<TrainingCardResult> { card(v, 5), card(v, 10), card(v, 15), card(v, 20), card(TrainingCardAttribute.BattingAll, 25) };
        // Four vision cards of different values and a BattingAll card give no matching values and
        // no flush, so nothing.
        Assert.Equal(0f, TrainingLogic.GetCardHandBonusMultiplier(combo));
        // The bonus string for that same full house is the hand's name in capitals.
        Assert.Equal("FULL HOUSE", TrainingLogic.GetCardHandBonusString(new List<TrainingCardResult> { card(v, 20), card(p, 20), card(p, 20), card(v, 10), card(p, 10) }));
    }

    [Fact]
    public void TheCombineChanceGrowsWithTheSourcesValueAndTheirNumber()
    {
        // Batter8 is a rookie target, so the flat rookie target multiplier and the rookie chance
        // curve apply.
        PlayerResult target = Player(8);
        // A rookie source: rank value 10 and the training value's cap of 10.
        Assert.Equal(20, CombineLogic.GetPlayerCombineValue(Player(10)));
        // Without sources the summed value is 0, the chance curve's start.
        Assert.Equal(0f, CombineLogic.GetCombineChance(target, new List<PlayerResult>()));
        // One source: value 20 on the 0 to 100 chance curve gives 0.2, times the one-source
        // multiplier of 1.
        Assert.Equal(0.2f, CombineLogic.GetCombineChance(target, new List<PlayerResult> { Player(10) }), 3);
        // Two sources: 40 times 1.125.
        Assert.Equal(0.45f, CombineLogic.GetCombineChance(target, new List<PlayerResult> { Player(10), Player(11) }), 3);
        // Four sources: 80 times 1.375 is 110, beyond the chance curve's end at 100, and the
        // chance stays at 1.
        Assert.Equal(1f, CombineLogic.GetCombineChance(target, new List<PlayerResult> { Player(10), Player(11), Player(12), Player(9) }), 3);
    }

    [Fact]
    public void SkillsLeftAreTheReachedMilestonesWithoutAChoice()
    {
        // Level 35 passes the 32 milestones of vision and power; luck has none, and vision's 40 is
        // out of reach.
        PlayerResult player = Batter(20, "Skilled", level: 35);
        // Vision and power reach their 32 milestones; vision's 40 is not reached.
        Assert.Equal(2, SkillsLogic.CountOfAllAvailableAbilityPoints(player));
        Assert.True(SkillsLogic.HasSkillSelectionLeft(player));
        // While vision still has an open choice, the deep link points at vision.
        Assert.Equal(PlayerAbilityId.BattingVision, SkillsLogic.DeepLinkAbility(player));

        // Choosing one of the vision milestone's two buffs uses it up, leaving power's milestone
        // as the only one open.
        player.skills["BattingVision"] = new List<BuffEffectType> { BuffEffectType.StellarWorkout };
        Assert.Equal(1, SkillsLogic.CountOfAllAvailableAbilityPoints(player));
        Assert.Equal(PlayerAbilityId.BattingPower, SkillsLogic.DeepLinkAbility(player));
        // A choice under another ability does not take this one's milestone.
        player.skills["BattingLuck"] = new List<BuffEffectType> { BuffEffectType.PowerUp };
        Assert.True(SkillsLogic.HasSkillSelectionLeft(player));
        // A buff from power's own milestone closes the last open choice.
        player.skills["BattingPower"] = new List<BuffEffectType> { BuffEffectType.OverTheWall };
        Assert.False(SkillsLogic.HasSkillSelectionLeft(player));
        // Level 31 is below every milestone, so nothing counts.
        Assert.Equal(0, SkillsLogic.CountOfAllAvailableAbilityPoints(Batter(21, "Young", level: 31)));
    }

    Transform Entry(PlayerResult player)
    {
        var go = new GameObject("entry");
        entries.Add(go);
        var entry = go.AddComponent<PlayerSelectEntrySmall>();
        // Player is set through reflection on the component, the same property the sort
        // comparisons read back.
        typeof(PlayerSelectEntrySmall).GetProperty("Player").SetValue(entry, player);
        return go.transform;
    }

    [Fact]
    public void ListsSortByTheFieldThenTheBenchThenTheRestAndTurnOnASecondTap()
    {
        var roster = ApplicationSession.Instance.activeUser.roster;
        var sort = new PanelSort(roster.fieldingLineup, roster.bench);
        sort.SetPlayerRole(PlayerRole.Batter);
        // Batter12 is in no lineup or bench, so only its position places it; as left field it
        // comes after Aaron's catcher.
        Player(12).primaryPosition = PlayerPosition.LeftField;
        var extra = Batter(13, "Aaron");
        extra.primaryPosition = PlayerPosition.Catcher;
        var list = new List<Transform> { Entry(Player(12)), Entry(Player(10)), Entry(extra), Entry(Player(3)), Entry(Player(11)), Entry(Player(2)) };
        // An object without a PlayerSelectEntrySmall stands for an empty entry and shows as "-".
        var blank = new GameObject("blank").transform;
        entries.Add(blank.gameObject);
        list.Add(blank);

        Func<Comparison<Transform>, IEnumerable<string>> order = compare =>
            list.OrderBy(t => t, Comparer<Transform>.Create(compare)).Select(t => t.GetComponent<PlayerSelectEntrySmall>() == null ? "-" : t.GetComponent<PlayerSelectEntrySmall>().Player.lastName);
        // Fielders in lineup order, the bench in its order, then the rest by position; no player last.
        Assert.Equal(new[] { "Batter2", "Batter3", "Batter10", "Batter11", "Aaron", "Batter12", "-" }, order(sort.SortByPosition));
        // Names compare character by character, so Batter10 to Batter12 come before Batter2.
        Assert.Equal(new[] { "Aaron", "Batter10", "Batter11", "Batter12", "Batter2", "Batter3", "-" }, order(sort.SortByName));
        // A multiplier of -1 reverses the name order, but the empty entry still sorts last.
        sort.SetSortMultiplier(-1);
        Assert.Equal(new[] { "Batter3", "Batter2", "Batter12", "Batter11", "Batter10", "Aaron", "-" }, order(sort.SortByName));
        // Resetting the multiplier returns the name sort to ascending order.
        sort.ResetSortMultiplier();
        Assert.Equal("Aaron", order(sort.SortByName).First());
    }
}
