/*
 * Fetches current player streaks from the server and applies them to the roster.
 * UpdatePlayerStreaks runs the request through ExecuteRequestCommand and passes the result to
 * RosterLogic.UpdateRoster before calling NotifyComplete.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class RefreshPlayerStreaksCommand : TypedBaseCommand<RefreshPlayerStreaksCommand>
{
    protected override void OnRun()
    {
        StartCoroutine(UpdatePlayerStreaks());
    }

    private IEnumerator UpdatePlayerStreaks()
    {
        RefreshPlayerStreakRequest refreshStreakRequest = new RefreshPlayerStreakRequest();
        
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, refreshStreakRequest, "Fetching player streaks");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        
        // On a failed request the roster is left as it was, and the coroutine ends before
        // NotifyComplete.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }
        
        RosterLogic.UpdateRoster(refreshStreakRequest.response.result.playerStreaks);        
        
        NotifyComplete();
    }
}
