using System.IO;
using Xunit;

/// <summary>The program's start through the host program, against the server stand-in.</summary>
public class StartupTests
{
    [Fact]
    public void SeededDeviceReachesTheMainMenu()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.PassTitle();
            string menu = player.Until("panel MenuPanel");
            // Until returns only the output after its previous match, so menu becomes the lines
            // between the MenuPanel line and the team name label, and both currency labels must
            // print within that stretch.
            menu = player.Until("label teamName: Harbor Hawks");
            Assert.Contains("label softCurrency: 25,000", menu);
            Assert.Contains("label premiumCurrency: 150", menu);
            Assert.DoesNotContain("Exception", player.Output);
            // Spaces are stripped so the check does not depend on how the preferences file is laid
            // out; the saved user id is a type and value pair.
            Assert.Contains("\"user.id\":[\"string\",\"user-0001\"]", File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.json")).Replace(" ", ""));
        }
    }

    [Fact]
    public void AMandatoryUpdateHoldsTheStartAtTheUpdatePanel()
    {
        var media = Path.Combine(Path.GetTempPath(), "game-tests-media-" + System.Guid.NewGuid().ToString("N"));
        TestGame.Copy(GameServer.Server.DefaultDataDir, media, "updateType=\"None\"", "updateType=\"Mandatory\"");
        using (var game = new TestGame(media))
        using (var player = game.Host("device-0001"))
        {
            player.PassTitle();
            player.Until("panel UpdateAppPanel");
            // The returned part ends at the first ButtonUpdate, which must be the one under the
            // Mandatory branch.
            Assert.Contains("button Mandatory/ButtonUpdate", player.Until("ButtonUpdate"));
            player.Until("Application.OpenURL: ", "click ButtonUpdate");
            Assert.DoesNotContain("panel MenuPanel", player.Output);
        }
        // The copied data is deleted only after leaving the block, once the game's disposal has
        // stopped the server.
        Directory.Delete(media, true);
    }

    [Fact]
    public void AnOptionalUpdateCanBePutOffAndTheStartGoesOn()
    {
        var media = Path.Combine(Path.GetTempPath(), "game-tests-media-" + System.Guid.NewGuid().ToString("N"));
        TestGame.Copy(GameServer.Server.DefaultDataDir, media, "updateType=\"None\"", "updateType=\"Optional\"");
        using (var game = new TestGame(media))
        using (var player = game.Host("device-0001"))
        {
            player.PassTitle();
            player.Until("button Choice/ButtonUpdateLater");
            player.Until("panel MenuPanel", "click ButtonUpdateLater");
            Assert.DoesNotContain("Exception", player.Output);
        }
        Directory.Delete(media, true);
    }
}
