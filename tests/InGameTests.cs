using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>The bench coach through the host program: a reliever, a pinch hitter, and taking over a batter.</summary>
public class InGameTests
{
    [Fact]
    public void TheBenchCoachRelievesThePitcherPinchHitsAndTakesOverABatter()
    {
        using (var game = new TestGame())
        {
            bool relieved = false;
            string pinchHitter = null, screen = "";
            // Calls time-outs and answers the bench coach until done: a reliever and a pinch hitter once each, then taking over.
            void Coach(HostSession player, System.Func<bool> done)
            {
                for (int i = 0; i < 200 && !done(); i++)
                {
                    if (screen.Contains("panel PausePitchingPanel"))
                    {
                        if (relieved) player.Send("click ButtonPause");
                        else
                        {
                            string pitcher = Regex.Match(screen, @"cardName: (\w+)").Groups[1].Value;
                            player.Until("area Relievers/1/", "click reliefButton");
                            player.Send("click Relievers/1/playerEntryPrefab(Clone)");
                            player.Until("button confirmButton\n");
                            player.Send("click confirmButton");
                            Assert.DoesNotContain("pitcherName: " + pitcher, player.Until("panel InGameTimeControlsPanel"));
                            relieved = true;
                        }
                    }
                    else if (screen.Contains("panel PauseBattingPanel"))
                    {
                        if (pinchHitter == null)
                        {
                            pinchHitter = Regex.Match(screen.Substring(screen.IndexOf("panel PauseBattingPanel")), @"cardName: (\w+)").Groups[1].Value;
                            player.Until("area Bench/1/", "click benchButton");
                            player.Send("click PauseBattingPanel/Bench/1/playerEntryPrefab(Clone)");
                            player.Until("button confirmButton\n");
                            player.Until("panel InGameTimeControlsPanel", "click PauseBattingPanel/confirmButton");
                        }
                        else player.Send("click takeOverButton");
                    }
                    else if (screen.Contains("panel ManagerDecisionPanel")) player.Send("click noClick");
                    // A time-out called during the simulation brings the bench coach at the next play.
                    else if (screen.Contains("panel InGameTimeControlsPanel") && !screen.Contains("label pauseLabel: Resume")) player.Send("click ButtonPause");
                    if (done()) return;
                    Thread.Sleep(500);
                    screen = player.Screen();
                }
            }
            using (var player = game.Host("device-0001"))
            {
                GameTests.ToTheLineup(player);
                GameTests.NoActiveBatters(player);
                player.Until("button ButtonNormalGame", "click ButtonPlay");
                player.Until("panel InGameTimeControlsPanel", "click ButtonNormalGame");
                Coach(player, () => pinchHitter != null);
                Assert.DoesNotContain("Exception", player.Output);
            }
            // Left right after the pinch hit, the game resumes at the next start with the pinch hitter at bat: his line is
            // the first to show a result.
            using (var player = game.Host("device-0001"))
            {
                player.PassTitle();
                player.Until("label title: RESUME GAME");
                player.Until("panel InGameSimulationPanel", "click ButtonYes");
                Assert.Matches(@"playerName: \w+ " + pinchHitter + @"\n  label position: \w+\n  label atBatResult: $", player.Until("label atBatResult: "));
                screen = "";
                Coach(player, () => relieved && screen.Contains("panel InGameBattingPanel"));
                Assert.True(relieved);
                Assert.DoesNotContain("Exception", player.Output);
            }
        }
    }
}
