/*
 * Asks the server to simulate the active game to its end and commits the returned result.
 * RunInternal sends the session's game id. On failure CommandResult becomes Failed; otherwise the
 * current game is marked finished and passed to GameLogic.HandleCommit.
 */
using System.Collections;

public class QuickGameSimCommand : TypedBaseCommand<QuickGameSimCommand>
{
    public enum Result
    {
        Ok,
        Failed
    }

    /// <summary>
    /// Defaults to Ok, the enum's zero value, and is changed only on failure.
    /// </summary>
    public QuickGameSimCommand.Result CommandResult {get; private set;}

    protected override IEnumerator RunInternal()
    {
        QuickGameSimRequest quickGameSimRequest = new QuickGameSimRequest();
        quickGameSimRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;

        InGameExecuteRequestCommand inGameErc = InGameExecuteRequestCommand.Create(this, quickGameSimRequest, "Running sim...");
        yield return StartCoroutine(inGameErc.RunAndWait());
        inGameErc.Destroy();

        if (inGameErc.CommandResult == InGameExecuteRequestCommand.Result.Failure)
        {
            CommandResult = Result.Failed;
            yield break;
        }

        GameLogic.CurrentGame.state = GameState.Finished;
        GameLogic.HandleCommit(quickGameSimRequest.response.result);
    }
}
