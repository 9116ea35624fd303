/*
 * Requests a server session for a user id and a device id, and classifies the outcome. On success
 * it stores the session id in ApplicationSession and in the static Request.sessionId. Error codes
 * 1003 and 1004 count as unknown auth: their failure popup is suppressed and the result is
 * FailedUnknownAuth. An empty user id ends at once, leaving result at its default
 * FailedUnknownAuth.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class GetSessionCommand : TypedBaseCommand<GetSessionCommand>
{
	public enum Result
	{
		FailedUnknownAuth,
		FailedOther,
		Ok
	}

	private List<int> UnknownAuthErrorCodes = new List<int>()
	{
		1003,
		1004
	};
	
	private string userId;
	private string deviceId;

	public Result result { get; private set; }

	public static GetSessionCommand Create(BaseCommand parent, string userId, string deviceId)
	{
		GetSessionCommand cmd = Create(parent);
		cmd.userId = userId;
		cmd.deviceId = deviceId;
		return cmd;
	}

	private bool IsFailedUnknownAuth(ErrorResult error)
	{
		return error != null && UnknownAuthErrorCodes.Contains(error.code);
	}
	
	protected override IEnumerator RunInternal()
	{
		if(string.IsNullOrEmpty(userId))
		{
			yield break;
		}

		GetSessionRequest sessionRequest = new GetSessionRequest();
		sessionRequest.args.uid = userId;
		sessionRequest.args.did = deviceId;

		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, sessionRequest, "Getting Session");
		erc.shouldShowFailure = (arg) =>
		{
			if (IsFailedUnknownAuth(sessionRequest.error))
			{
				return false;
			}
			return true;
		};

		yield return StartCoroutine(erc.RunAndWait());

		// A cancelled request restarts the application. The result is still classified afterwards.
		if (erc.result == ExecuteRequestCommand.Result.Canceled)
		{
			ApplicationCommand.Instance.RestartApplication();
		}
		
		// Checked before the success test, so an unknown-auth error wins over any other outcome.
		if(IsFailedUnknownAuth(sessionRequest.error))
		{
			result = Result.FailedUnknownAuth;
			yield break;
		}

		if(erc.result != ExecuteRequestCommand.Result.Success)
		{
			result = Result.FailedOther;
			yield break;
		}

		result = Result.Ok;
		string sessionId = sessionRequest.response.result.sid;
		ApplicationSession.Instance.sessionId = sessionId;
		// Stored on the static field so that later requests carry the session id.
		Request.sessionId = sessionId;
	}
}
