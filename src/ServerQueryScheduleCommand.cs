/*
 * Polls every frame for whether a new progress goal is needed and fetches one from the server,
 * using a flag so that only one request runs at a time. A failed or empty response keeps the flag
 * set for sixty seconds before polling may try again. A good response clears the flag and hands
 * the goal to ProgressLogic.
 */
using System;
using System.Collections;
using UnityEngine;

public class ServerQueryScheduleCommand : TypedBaseCommand<ServerQueryScheduleCommand>
{
    /// <summary>
    /// Set from the start of a query until either a success or the end of the retry wait, and it
    /// blocks new queries in between.
    /// </summary>
    private bool isQueryingForNewProgress;

    private void ProgressGoal()
    {
        if (!this.isQueryingForNewProgress && ProgressLogic.QueryNewProgress())
        {
            this.isQueryingForNewProgress = true;
            base.StartCoroutine(this.QueryNewProgress());
        }
    }

    private IEnumerator QueryNewProgress()
    {
        GetProgressGoalRequest progressRequest = new GetProgressGoalRequest();
        ExecuteRequestCommand requestCommand = ExecuteRequestCommand.Create(this, progressRequest, "Getting new Progress Goal");
        yield return base.StartCoroutine(requestCommand.RunAndWait());
        requestCommand.Destroy();
        if (requestCommand.result != ExecuteRequestCommand.Result.Success)
        {
            base.StartCoroutine(this.WaitForRetry());
            yield break;
        }
        if (progressRequest.response.result == null)
        {
            base.StartCoroutine(this.WaitForRetry());
            yield break;
        }
        this.isQueryingForNewProgress = false;
        ProgressLogic.InitNewProgress(progressRequest.response.result);
    }

    /// <summary>
    /// Holds the flag for the retry delay; for example, a failure at time t blocks new queries
    /// until t plus 60 seconds.
    /// </summary>
    private IEnumerator WaitForRetry()
    {
        yield return new WaitForSeconds(60f);
        this.isQueryingForNewProgress = false;
    }

    private void Update()
    {
        this.ProgressGoal();
    }
}
