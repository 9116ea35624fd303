/*
 * Drives the host program for a registered device: each test registers a device with a team named
 * Owls, passes the title screen, then waits for texts, often giving as second argument the command
 * that should bring each about. One restores another account by email after refusals; the other
 * saves the account, claims rewards and logs out.
 */
using System.IO;
using Xunit;

/// <summary>Signing in to an account, saving one and leaving it, through the host program.</summary>
public class AccountTests
{
    [Fact]
    public void RestoringFromOptionsSignsInWithEmailAfterTheRefusals()
    {
        using (var game = new TestGame())
        {
            // The device starts on Owls; after the email sign-in the label shows Harbor Hawks, so
            // the team name tells which account is active.
            game.Register("device-restore", "Owls");
            using (var player = game.Host("device-restore"))
            {
                player.PassTitle();
                player.Until("label teamName: Owls");
                player.Until("panel OptionsPanel", "click settingsButton");
                player.Until("button Unbound/ButtonLogOut", "click Button01RestoreAccount");
                player.Until("panel UserAuthPanel", "click Unbound/ButtonLogOut");

                // Play Games is never signed in here: the sign-in panel stays.
                player.Until("button Choice/ButtonYes", "click ButtonGooglePlay");
                player.Until("authenticate: not signed in", "click ButtonYes");

                player.Send("type emailInput coach@harborhawks.test");
                player.Send("type passwordInput wrong");
                // A wrong password raises a popup whose message is in the text returned once
                // Button_0 shows; clicking it closes the popup and only the password is retyped.
                Assert.Contains("That email and password did not match an account.", player.Until("button Button_0", "click ButtonLogin"));
                player.Send("click Button_0");
                player.Send("type passwordInput hawks2026");
                player.Until("panel TitlePanel", "click ButtonLogin");
                player.PassTitle();
                player.Until("label teamName: Harbor Hawks");
            }
            // Read after the host is disposed; spaces are stripped so the match does not depend on
            // how the JSON is laid out.
            Assert.Contains("\"user.id\":[\"string\",\"user-0001\"]", File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.json")).Replace(" ", ""));
        }
    }

    [Fact]
    public void SavingTheAccountRewardsItOnceThenLoggingOutStartsAfresh()
    {
        using (var game = new TestGame())
        {
            game.Register("device-save", "Owls");
            using (var player = game.Host("device-save"))
            {
                player.PassTitle();
                player.Until("label premiumCurrency: 20");
                player.Until("panel OptionsPanel", "click settingsButton");
                player.Until("panel BindEmailPanel", "click Button02SaveAccount");
                player.Send("type emailInput owls@riverside");
                player.Send("type passwordInput owlsowls1");
                player.Send("type passwordConfirmInput owlsowls1");
                // An address with no dot after the at sign is refused with a popup; the corrected
                // one below is saved.
                player.Until("Please enter a valid email address.", "click connectButton");
                player.Send("click Button_0");
                player.Send("type emailInput owls@riverside.test");
                player.Until("Account saved", "click connectButton");
                player.Send("click Button_0");
                // Once saved, the save button is disabled and the options name the saved address,
                // so the reward can't be claimed again.
                var options = player.Until("button Button02SaveAccount (disabled)");
                Assert.Contains("Your account is saved to owls@riverside.test.", options);

                player.Until("panel LoyaltyBonusPanel", "click Button9Loyalty");
                player.Send("type emailInput fan@older.test");
                player.Until("button Button9Loyalty (disabled)", "click ButtonOK");
                // 20 credits at registration, 10 for saving the account and 15 for the loyalty bonus.
                player.Until("label label: 45");

                player.Until("button Bound/ButtonLogOut", "click Button04LogOut");
                // After logging out of the bound account, the next pass through the title shows
                // the swing tutorial again, as for a device with no account.
                player.Until("panel TitlePanel", "click Bound/ButtonLogOut");
                player.PassTitle();
                player.Until("panel FTESwingTrainingPanel");
            }
        }
    }
}
