/*
 * Checks that the options screen saves volume changes to PlayerPrefs.json in the game's data
 * folder, that the privacy button opens a link on the test server's own port, and that skipping
 * the swing tutorial returns to options.
 */
using System.IO;
using Xunit;

/// <summary>The options screen through the host program: volumes kept, links opened, the swing tutorial again.</summary>
public class OptionsTests
{
    [Fact]
    public void VolumesAreKeptLinksOpenAndTheTutorialReturnsToOptions()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.PassTitle();
            player.Until("button storeFTE/fteStoreCloseButton");
            player.Send("click fteStoreCloseButton");
            player.Until("button settingsButton\n");
            player.Until("slider musicVolumeSlider: 1.00", "click settingsButton");
            player.Send("slide musicVolumeSlider 0.4");
            player.Send("click soundVolumeToggle");
            var options = player.Until("slider musicVolumeSlider: 0.40");
            Assert.Contains("toggle soundVolumeToggle: off", options);
            // Spaces are removed so the JSON checks do not depend on the file's formatting.
            string prefs = File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.json")).Replace(" ", "");
            Assert.Contains("\"MusicVolume\":[\"float\",\"0.4\"]", prefs);
            Assert.Contains("\"SoundToggled\":[\"int\",\"0\"]", prefs);

            player.Until("Application.OpenURL: http://127.0.0.1:" + game.server.Port + "/privacy", "click Button05Privacy");

            player.Until("panel FTESwingTrainingMenuPanel", "click ButtonSwingTraining");
            player.Until("panel OptionsPanel", "click skipButton");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }
}
