/*
 * Takes control of the next batter in the active game. It first runs a game-server command and
 * stops on failure. It then sends a purchase request paid with an intervention token if the user
 * has any, or with currency otherwise, and passes the response to GameLogic.HandleTakeBatControl.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO.Results;

public class TakeAtBatCommand : TypedBaseCommand<TakeAtBatCommand>
{
    public enum Result { Success, Failure };
    public Result result;

    protected override IEnumerator RunInternal()
    {
        GameServerCommand serverCommand = GameServerCommand.Create(this);
        yield return StartCoroutine(serverCommand.RunAndWait());
        serverCommand.Destroy();

        if (serverCommand.Result == GameServerCommand.CommandResult.Failed)
        {
            result = Result.Failure;
            yield break;
        }
        
        var controlByTokenRequest = new PurchaseBatterInterventionUsingTokenRequest();
        var controlRequest = new PurchaseBatterInterventionUsingCurrencyRequest();

        // Any positive token balance chooses the token request. Both request objects are built,
        // but only the chosen one is sent, and its response is read at the end using the same
        // flag.
        var useToken = ApplicationSession.Instance.activeUser.balance.batterInterventionBalance > 0;

        ExecuteRequestCommand erc;
        if (useToken)
        {
            controlByTokenRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;
            erc = ExecuteRequestCommand.Create(this, controlByTokenRequest, "Taking control of next batter");
        }
        else
        {
            controlRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;
            erc = ExecuteRequestCommand.Create(this, controlRequest, "Taking control of next batter");
        }

        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
            yield break;

        GameLogic.HandleTakeBatControl(useToken ? controlByTokenRequest.response.result : controlRequest.response.result);
    }
}
