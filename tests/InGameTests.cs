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
        using (var player = game.Host("device-0001"))
        {
            GameTests.ToTheLineup(player);
            GameTests.NoActiveBatters(player);
            player.Until("button ButtonNormalGame", "click ButtonPlay");
            player.Until("panel InGameTimeControlsPanel", "click ButtonNormalGame");
            bool relieved = false, pinchHit = false;
            string screen = "";
            for (int i = 0; i < 200 && !(relieved && pinchHit && screen.Contains("panel InGameBattingPanel")); i++)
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
                    if (!pinchHit)
                    {
                        player.Until("area Bench/1/", "click benchButton");
                        player.Send("click PauseBattingPanel/Bench/1/playerEntryPrefab(Clone)");
                        player.Until("button confirmButton\n");
                        player.Until("panel InGameTimeControlsPanel", "click PauseBattingPanel/confirmButton");
                        pinchHit = true;
                    }
                    else player.Send("click takeOverButton");
                }
                // A time-out called during the simulation brings the bench coach at the next play.
                else if (screen.Contains("panel InGameTimeControlsPanel") && !screen.Contains("label pauseLabel: Resume")) player.Send("click ButtonPause");
                Thread.Sleep(500);
                screen = player.Screen();
            }
            Assert.True(relieved && pinchHit);
            Assert.Contains("panel InGameBattingPanel", screen);
            Assert.DoesNotContain("Exception", player.Output);
        }
    }
}
