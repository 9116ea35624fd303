using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// A device the server doesn't know: the swing tutorial, registration, the new team's menu and the at-bat of its first
/// game, in-process on a fixed frame time so that swings are timed to the frame; then a second start through the host
/// program. (The game's static set-up runs once per process, so this is the one test that runs the game in-process.)
/// </summary>
public class FirstTimeTests
{
    static string Run(string command) { return global::Host.Commands.Run(command); }

    static string Message()
    {
        var panel = Shown<FTEMessagePanel>();
        return panel != null && panel.messageSection.activeInHierarchy ? panel.messageLabel.text : null;
    }

    /// <summary>How far the pitch has come from the pitcher's hand to the plate (0 to 1), in the field's virtual space.</summary>
    static float PitchTravel(float handZ)
    {
        var r = RenderObjectController.instance;
        float z = r.field.virtualTransform.InverseTransformPoint(r.ballController.transform.position).z;
        return (handZ - z) / (handZ - 0.7083333f);
    }

    /// <summary>Presses for the next pitch and lets go when it has travelled that far; returns the feedback shown.</summary>
    static string Swing(float releaseAt)
    {
        Assert.True(RunUntil(() => Shown<ResolvePitchCommand>() != null && Message() == null));
        RunUntil(() => false, 0.1);
        var r = RenderObjectController.instance;
        Run("touch down tapWidget 100 100");
        RunUntil(() => false, 0.05);
        float handZ = r.field.virtualTransform.InverseTransformPoint(r.ballController.transform.position).z;
        Assert.True(RunUntil(() => PitchTravel(handZ) >= releaseAt));
        Run("touch up");
        Assert.True(RunUntil(() => Shown<FTEBattingInstructionPanel>() != null || Shown<FTECompletePanel>() != null));
        var feedback = Shown<FTEBattingInstructionPanel>();
        if (feedback == null) return "complete";
        string text = feedback.instructionMessage.text;
        Run("click tapButton");
        Assert.True(RunUntil(() => Shown<FTEBattingInstructionPanel>() == null));
        return text;
    }

    /// <summary>
    /// The next pitch of the user's at-bat, let go when it has travelled that far (or held past the catch: a take);
    /// answers the command that judged the swing once the server has resolved the pitch.
    /// </summary>
    static ResolvePitchCommand AtBatPitch(ResolvePitchCommand previous, float releaseAt)
    {
        Assert.True(RunUntil(() =>
        {
            if (Shown<InGameBattingFeedbackPanel>() != null) Run("click messageButton");
            var next = Shown<ResolvePitchCommand>();
            return next != null && next != previous;
        }));
        RunUntil(() => false, 0.1);
        var pitch = Shown<ResolvePitchCommand>();
        var r = RenderObjectController.instance;
        Run("touch down tapWidget 100 100");
        RunUntil(() => false, 0.05);
        float handZ = r.field.virtualTransform.InverseTransformPoint(r.ballController.transform.position).z;
        Assert.True(RunUntil(() => PitchTravel(handZ) >= releaseAt || pitch.batterAction != ResolvePitchCommand.BatterAction.None));
        Run("touch up");
        Assert.True(RunUntil(() => pitch == null || Shown<InGameBattingFeedbackPanel>() != null || Shown<ResolvePitchCommand>() != pitch));
        return pitch;
    }

    [Fact]
    public void ANewDeviceTrainsItsSwingRegistersATeamAndBatsInItsFirstGame()
    {
        using (var game = new TestGame())
        {
            var exceptions = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
            EngineHost.Reset();
            EngineHost.resourcesPath = game.Resources;
            EngineHost.persistentDataPath = game.Data;
            EngineHost.deviceUniqueIdentifier = "device-first-time";
            global::Host.Program.BootScene();
            Assert.True(RunUntil(() => Shown<TitlePanel>() != null));
            Run("send TitlePanel OnFinishedLogoFlow");
            Run("send TitlePanel OnFinishedFadeOut");

            // The intro, then three seconds of aiming with the finger down.
            Assert.True(RunUntil(() => Shown<FTESwingTrainingPanel>() != null && Shown<FTESwingTrainingPanel>().gameIntroMessage.activeInHierarchy));
            Run("click introMessageClickArea");
            Assert.True(RunUntil(() => Shown<InGameBattingPanel>() != null && Shown<StrikeZonePanel>() != null));
            RunUntil(() => false, 0.1);
            Run("touch down tapWidget 100 100");
            Run("touch move 160 140 3.5");
            Assert.True(RunUntil(() => Message() == StringTable.GetExpandedString("fte.guidedFirstSwing")));
            Run("touch up");

            // The guided pitch stops at the sweet spot; letting go there hits.
            Assert.True(RunUntil(() => Shown<ResolvePitchCommand>() != null));
            RunUntil(() => false, 0.1);
            Run("touch down tapWidget 100 100");
            Assert.True(RunUntil(() => Message() == StringTable.GetExpandedString("fte.sweetSpot")));
            Run("touch up");
            Assert.True(RunUntil(() => Message() == StringTable.GetExpandedString("fte.noHelp")));

            // On its own: too early, too late, then a hit in the contact window completes the tutorial.
            Assert.Equal(StringTable.GetExpandedString("fte.batting.early"), Swing(0.25f));
            Assert.Equal(StringTable.GetExpandedString("fte.batting.late"), Swing(1.01f));
            Assert.Equal("complete", Swing(0.75f));

            // Registration: an empty name is refused, a named team is created from a chosen star player.
            Run("click next/button");
            Assert.True(RunUntil(() => Shown<TeamEditPanel>() != null));
            Run("type teamNameInput");
            Run("click ButtonSave");
            Assert.True(RunUntil(() => Shown<GenericPopupPanel>() != null));
            Assert.Equal("Please enter a team name and a city.", Shown<GenericPopupPanel>().messageLabel.text);
            Run("click Button_0");
            Assert.True(RunUntil(() => Shown<GenericPopupPanel>() == null));
            RunUntil(() => false, 0.2);
            Run("type teamNameInput Owls");
            Run("click ButtonSave");
            Assert.True(RunUntil(() => Shown<CreateTeamPanel>() != null && Shown<PlayerCardHolder>() != null));
            RunUntil(() => false, 2);
            Assert.StartsWith("clicked", Run("click Mlb1/PlayerCard(Clone)"));
            RunUntil(() => false, 1);
            Run("click next/button");
            Assert.True(RunUntil(() => PlayerPrefs.GetString("user.id", "") != ""));
            RunUntil(() => false, 3);
            Run("click next/button");
            Assert.True(RunUntil(() => Shown<MenuPanel>() != null));
            Assert.Equal("Owls", ApplicationSession.Instance.activeUser.team.name);

            // The first game: the lineup tutorial picks a batter, who comes up to bat under the player's control.
            Assert.True(RunUntil(() => Shown<MenuPanel>().playGameButton.isEnabled && Shown<MenuPanel>().playGameButton.gameObject.activeInHierarchy));
            Run("click playGameButton");
            Assert.True(RunUntil(() => Shown<H2HTeamsPanel>() != null));
            Assert.True(RunUntil(() => Shown<H2HTeamsPanel>().opponentTeamInfo.name.text != ""));
            Run("click next/button");
            Assert.True(RunUntil(() => Shown<StartingPitcherPanel>() != null));
            RunUntil(() => false, 0.5);
            Run("click next/button");
            Assert.True(RunUntil(() => Shown<StartingLineupPanel>() != null));
            RunUntil(() => false, 1);
            Run("click entryGrid/0012/ActiveBatterBGButton");
            RunUntil(() => false, 1);
            Run("click ButtonPlay");
            Assert.True(RunUntil(() =>
            {
                if (Shown<InGameSimulationFTEPanel>() != null || Shown<PlayerUpToBatPanel>() != null) Run("click clickObject");
                if (Shown<PausePitchingPanel>() != null || Shown<PauseBattingPanel>() != null) Run("click ButtonPause");
                if (Shown<ManagerDecisionPanel>() != null) Run("click noClick");
                return Shown<ResolvePitchCommand>() != null;
            }, 120));

            // Held past the catch the pitch is taken; let go too soon or too late the swing misses.
            var take = AtBatPitch(null, 5f);
            Assert.Equal(ResolvePitchCommand.BatterAction.Take, take.batterAction);
            var early = AtBatPitch(take, 0.25f);
            Assert.Equal("Early", early.missReason);
            var late = AtBatPitch(early, 1.01f);
            Assert.Equal("Late", late.missReason);
            Assert.NotEqual(early.playOutcome.id, late.playOutcome.id);

            // Leaving the game asks first, then loses it.
            Run("back");
            Assert.True(RunUntil(() => Shown<ConfirmationPanel>() != null));
            RunUntil(() => false, 0.3);
            Run("click ButtonYes");
            Assert.True(RunUntil(() => Shown<MenuPanel>() != null));
            Assert.Equal(1, ApplicationSession.Instance.activeUser.team.stats.losses);
            Assert.Empty(exceptions);

            // A second start on the same device data signs in to the new team.
            using (var player = game.Host("device-first-time"))
            {
                player.PassTitle();
                player.Until("label teamName: Owls");
            }
            EngineHost.Reset();
        }
    }
}
