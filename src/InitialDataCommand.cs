/*
 * Fetches the initial data from the server and hands it to the user logic and then the application
 * logic, after which it creates a session on the TrialPayManager instance. result stays Failed
 * unless every step runs, and a failed request only logs an error.
 */
using UnityEngine;
using System.Collections;

public class InitialDataCommand : TypedBaseCommand<InitialDataCommand>
{
	public enum Result
	{
		Success,
		Failed
	}
	
	public Result result = Result.Failed;
	
	protected override IEnumerator RunInternal()
	{
		GetInitialDataRequest initialRequest	= new GetInitialDataRequest();
		ExecuteRequestCommand erc				= ExecuteRequestCommand.Create(this, initialRequest, "Getting initial data");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		
		//check result.
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Debug.LogError("INITIAL DATA REQUEST FAILED");
			yield break;
		}
		
		UserLogic.HandleInitialData(initialRequest);
		ApplicationLogic.HandleInitialData(initialRequest);			
		
		TrialPayManager.Instance.CreateSession();
		
		result = Result.Success;
	}
}
