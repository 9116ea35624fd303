/*
 * Links the player identifier from AchievementManager to the current session with a Play Services
 * bind request, and stores the identifier returned by the server only on success. RunInternal
 * returns Android(), so IOS(), which does the same steps with a Game Center request, is not
 * reached from this class.
 */
using System.Collections;

public class BindPlatformWithIdCommand : TypedBaseCommand<BindPlatformWithIdCommand>
{
    protected override IEnumerator RunInternal()
    {
        return Android();
    }

    private IEnumerator IOS()
    {
        var gameCenterRequest = new BindGameCenterRequest();
        gameCenterRequest.args.sid = ApplicationSession.Instance.sessionId;
        gameCenterRequest.args.identifier = AchievementManager.instance.GetPlayerIdentifier();
        var gameCenterBind = ExecuteRequestCommand.Create(this, gameCenterRequest, "Authenticating Game Center Party");
        // Returning false for every failure suppresses the failure popup, so a failed bind ends
        // silently.
        gameCenterBind.shouldShowFailure = arg1 =>
        {
            return false;
        };

        yield return StartCoroutine(gameCenterBind.RunAndWait());
        gameCenterBind.Destroy();
        if (gameCenterBind.result == ExecuteRequestCommand.Result.Success)
        {
            UserLogic.SetGameCenterIdentifier(gameCenterRequest.response.result.gameCenterIdentifier);
        }
    }

    private IEnumerator Android()
    {
        var playServicesRequest = new BindPlayServicesRequest();
        playServicesRequest.args.sid = ApplicationSession.Instance.sessionId;
        playServicesRequest.args.identifier = AchievementManager.instance.GetPlayerIdentifier();
        var playServicesBind = ExecuteRequestCommand.Create(this, playServicesRequest, "Authenticating Google Play Game Services");
        // Failure display is suppressed here as well, so the command just finishes whatever the
        // outcome.
        playServicesBind.shouldShowFailure = arg1 =>
        {
            return false;
        };

        yield return StartCoroutine(playServicesBind.RunAndWait());
        playServicesBind.Destroy();
        // On failure the previously stored Play Services identifier is left unchanged.
        if (playServicesBind.result == ExecuteRequestCommand.Result.Success)
        {
            UserLogic.SetPlayServicesIdentifier(playServicesRequest.response.result.playGamesServicesIdentifier);
        }
    }
}
