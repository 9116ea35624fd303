/*
 * Asks the server to resolve the active game session's simulation for the number of plays waiting
 * to be committed. On success it hands the response to GameLogic.HandleCommit. Result keeps its
 * default Ok unless the request reports Failure.
 */
using System.Collections;

public class GameServerCommand : TypedBaseCommand<GameServerCommand>
{
	public enum CommandResult
	{
		Ok,
		Failed
	}

	public CommandResult Result { get; private set; }

	protected override IEnumerator RunInternal()
	{
		GameSession gameSession = ApplicationSession.Instance.activeGameSession;

		ResolveGameSimRequest resolveRequest = new ResolveGameSimRequest();
		resolveRequest.args.gameId = gameSession.id;
		// Only the count of plays is sent, not the plays themselves.
		resolveRequest.args.numberOfPlays = gameSession.playsToCommit.Count;

		InGameExecuteRequestCommand inGameErc = InGameExecuteRequestCommand.Create(this, resolveRequest, "Advancing game...");
		yield return StartCoroutine(inGameErc.RunAndWait());
		inGameErc.Destroy();
		
		// Only Failure is treated as an error here.
		if(inGameErc.CommandResult == InGameExecuteRequestCommand.Result.Failure)
		{
			Result = CommandResult.Failed;
			yield break;
		}
		
		GameLogic.HandleCommit(resolveRequest.response.result);
	}
}
