using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// Executes a web request, displaying a progress widget until the request completes.
/// Automatically executes retries. If the request fails, handles any invalid session
/// or version errors. Any other problems with the request result in the display of
/// a failure alert dialog. If the user requests to retry, the request is reexecuted.
///
public class ExecuteRequestCommand: TypedBaseCommand<ExecuteRequestCommand> {

	public enum Result {
		None,
		Success,
		Failed,
		Canceled,
	}

	[Flags]
	public enum CancelFlags {
		Never = 0,
		InProgress = 0x01,
		AfterError = 0x02,
		Always = InProgress | AfterError
	}

	/// Reports unexpected server errors to Crittercism as handled exceptions
	private void LogServerError() {

		//skip "expected" errors.
		if (this.request.error != null) {
			int errorCode = this.request.error.code;
			bool validErrorCode = Enum.IsDefined (typeof(ErrorCode), errorCode);
			if (validErrorCode && benignErrorCodes.Contains( (ErrorCode) errorCode)) {
				return;
			}

			string exceptionMessage = string.Format("[{0}] {1}", errorCode.ToString(), this.request.error.message);
			Exception exception = new Exception(exceptionMessage);
			// The request body is attached as a breadcrumb just before the exception so the report
			// carries the payload.
			string httpRequestText = Encoding.UTF8.GetString(this.request.content);

			CrittercismAndroid.LeaveBreadcrumb(httpRequestText);
			CrittercismAndroid.LogHandledException(exception);
		}
	}

	public Request request { get; private set; }
	/// <summary>
	/// Defaults to showing every failure; callers replace it to suppress the dialog for specific
	/// requests.
	/// </summary>
	public Func<Request,bool> shouldShowFailure = (arg) => { return true; };
	/// <summary>
	/// By default cancel is offered only from the error dialog, not while the request is in flight.
	/// </summary>
	public CancelFlags allowCancel = CancelFlags.AfterError;
    public string message = string.Empty;
	public bool showProgress = true;
	public bool showFailureMessage = true;
	public bool allowAutoRetry = true;
	public float minimumProgressPanelTime = 1f;
	public Result result;

	List<ErrorDialogAction> validResultActions = new List<ErrorDialogAction> { ErrorDialogAction.Retry, ErrorDialogAction.Restart };

	/// <summary>
	/// Compared against request.error.code; OutdatedClientVersion makes the equivalent check
	/// for an old client.
	/// </summary>
	const int kSessionExpiredErrorId = 1001;
	ActivityPanel activityPanel;
	State state;
	int attempts;

	List<float> retryTimes = new List<float>();
	int attemptTimeIndex;
	List<ErrorCode> benignErrorCodes = new List<ErrorCode> {ErrorCode.DeviceAuthFailed, ErrorCode.EmailPassAuthFailed, ErrorCode.SessionExpired, ErrorCode.EmailAlreadyRegistered, ErrorCode.GameCenterIdentifierAlreadyRegistered,  ErrorCode.GameCenterAuthFailed,  ErrorCode.CannotFriendSelf, ErrorCode.InvalidReferralCode, ErrorCode.AlreadyFriends, ErrorCode.PlayGamesServicesAuthFailed, ErrorCode.PlayGamesServicesIdentifierAlreadyRegistered, ErrorCode.MaxFriends, ErrorCode.MissingRequestBody, ErrorCode.InvalidRequestBody, ErrorCode.ClubhouseFull, ErrorCode.TextIsProfane};

	public enum State {
		Initial,				// Initial state.
		WaitingForRequest,		// We are waiting for the request to complete.
		WaitingForTimedRetry,	// We are waiting to retry until the time has elapsed; canceling will exit.
		WaitingForRetry,		// We are waiting to retry after the user chooses to retry.
		WaitingForErrorDialog,	// We are waiting for the error dialog to complete.
		Final,					// Final state.
	}

	public static ExecuteRequestCommand Create(BaseCommand parent, Request request, string message) {
		ExecuteRequestCommand cmd = Create(parent);
		cmd.request = request;
        cmd.message = message;
		// Delay list from app config; its length bounds the auto-retry count and its last value is
		// reused once exhausted.
		cmd.retryTimes = AppConfigRepository.instance.AppConfigVars.requestRetryTimes;
		return cmd;
	}

	public static IEnumerator ShowRequestConfirmation(string message, string subtitle, Dictionary<string,string> variables = null) {
		string title = BaseballStrings.requestTitle;
		ConfirmationCommand confirm = ConfirmationCommand.Create(null, ConfirmationPanel.ConfirmationType.Confirm, variables, message, title, subtitle, false);
		yield return confirm.StartCoroutine(confirm.RunAndWait());
		confirm.Destroy();
		yield break;
	}

	protected override void OnRun() {
		// Add Close result action to valid results if request allows exiting without retry on error dialog
		if (IsCancelAllowed(CancelFlags.AfterError) && !validResultActions.Contains(ErrorDialogAction.Close)) {
			validResultActions.Add(ErrorDialogAction.Close);
		}

		state = State.WaitingForRequest;
		ExecuteRequest();
	}

	void ExecuteRequest() {
		// The panel is reused across retries; it is only created when none exists.
		if (showProgress && activityPanel == null) {
			activityPanel = ActivityPanel.Create();
			activityPanel.message = message;

			if (IsCancelAllowed(CancelFlags.InProgress)) {
				activityPanel.buttonLabel = StringTable.GetExpandedString("button.cancel");
				activityPanel.AllowCancel = true;
				EventDelegate.Add(activityPanel.cancelButton.onClick, OnClickCancel);
			}

			activityPanel.Load(minimumProgressPanelTime);
		}

		ProcessRequest(request);
	}
	
	void ProcessRequest(Request request) {
		// Subscribed per attempt and removed in OnRequestComplete, so each retry adds exactly one
		// handler.
		request.OnComplete += OnRequestComplete;
		RequestHandler.instance.ExecuteRequest(request);
	}

	public void AddResultActtion(ErrorDialogAction action) {
		validResultActions.Add(action);
	}
	public void RemoveResultAction (ErrorDialogAction action) {
		validResultActions.Remove (action);
	}

	bool IsCancelAllowed(CancelFlags f) {
		// Requires every bit of f, so checking Always needs both InProgress and AfterError set.
		return (allowCancel & f) == f;
	}

	bool ShouldAutoRetry() {
		if (!allowAutoRetry) {
			return false;
		}

		// attempts is incremented before this check, so with 3 retry times the request runs up to
		// 4 times before failing over to the dialog.
		if (attempts > retryTimes.Count) {
			return false;
		}

		switch(request.transportError) {
			case Request.TransportError.LocalError:
			case Request.TransportError.RemoteError:
			case Request.TransportError.IncompleteResponse:
			case Request.TransportError.InvalidChecksum:
			case Request.TransportError.FailedToParseResponse:
				// We don't call IsDefined here since the server can send other errors which we don't know about.
				return request.httpStatus != null && request.httpStatus >= 500 && request.httpStatus <= 599; // Only retry server errors

			default:
				return false;
		}
	}

	bool SessionExpired() {
		if (request.error == null) {
			return false;
		}
		return request.error.code == kSessionExpiredErrorId;
	}

	bool OutdatedClientVersion() {
		return request.error != null && request.error.code == (int)ErrorCode.OutdatedClientVersion;
	}

	IEnumerator RefreshSessionAndRestartApp() {
		string userId = PlayerPrefs.GetString ("user.id", string.Empty);
		// Falls back to the hardware device id when no stored one exists.
		string deviceId = PlayerPrefs.GetString ("user.did", SystemInfo.deviceUniqueIdentifier);
		GetSessionCommand getSessionCommand = GetSessionCommand.Create (this, userId, deviceId);
		yield return StartCoroutine(getSessionCommand.RunAndWait()); // Request new session
		getSessionCommand.Destroy ();
		DestroyActivityPanel(); // Hide progress panel

		// The activity panel is gone before either branch so the dialog is not covered.
		if (getSessionCommand.result != GetSessionCommand.Result.Ok) {
			// Session refresh failed: show failure dialog
			if (!ShowFailureDialog ()) {
				Exit(Result.Failed);
			}
		} else {
			// User presses confirm button on dialog to restart app
			ConfirmationCommand cc = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, StringTable.GetExpandedString("popup.sessionExpiredDesc"), StringTable.GetExpandedString("popup.sessionExpired"), null, false);
			yield return StartCoroutine(cc.RunAndWait());
			cc.Destroy();

			// Restart happens only after the user confirms the expired-session dialog.
			ApplicationCommand.Instance.RestartApplication();
		}
	}

	IEnumerator UpdateApp() {
		DestroyActivityPanel();
		UpdateCommand checker = UpdateCommand.Create(this, null, false);
		yield return StartCoroutine(checker.RunAndWait());
		checker.Destroy();
	}

	bool ShowFailureDialog() {
		if (!showFailureMessage) { // Verify that we can show failure message
			return false;
		}

		if (!shouldShowFailure(request)) { // Verify we're advised to
			return false;
		}

		// No network gets its own dialog, which always retries and is not logged to Crittercism.
		if (request.transportError == Request.TransportError.NoNetwork) {
			ConnectionLost ();
			return true;
		}

		LogServerError ();

		string screenName = parent != null ? parent.name : string.Empty;
		ErrorDialogConfig.Dialog dialogConfig = ErrorDialogLogic.GetErrorDialogConfig (this.request, screenName, validResultActions);
		if (dialogConfig == null) {
			return false; // Shouldn't reach here; an error definition exists for all errors
		}

		ShowErrorDialog (dialogConfig);

		return true;
	}

	void ShowErrorDialog(ErrorDialogConfig.Dialog config) {
		DestroyActivityPanel();

		ErrorDialogCommand cmd = ErrorDialogCommand.Create(this, config);
		state = State.WaitingForErrorDialog;
		cmd.OnComplete += OnErrorDialogComplete;
		cmd.Run();
	}

	void OnErrorDialogComplete(BaseCommand command) {
		// Unsubscribes before Destroy so the handler cannot fire again on this instance.
		command.OnComplete -= OnErrorDialogComplete;
		command.Destroy();

		ErrorDialogCommand cmd = (ErrorDialogCommand)command;
		switch (cmd.result) {
			case ErrorDialogAction.Retry:
				state = State.WaitingForRetry;
				ExecuteRequest();
				break;
			case ErrorDialogAction.Restart:
				ApplicationCommand.Instance.RestartApplication();
				break;
			// Close and any other action fail the command.
			default:
				Exit(Result.Failed);
				break;
		}
	}

	void ConnectionLost() {
		state = State.WaitingForErrorDialog;
		ConnectionLostCommand cmd = ConnectionLostCommand.Create(this);
		cmd.OnComplete += OnConnectionLostDialogComplete;
		cmd.Run();
	}

	void OnConnectionLostDialogComplete(BaseCommand command) {
		command.OnComplete -= OnConnectionLostDialogComplete;
		state = State.WaitingForRetry;
		ExecuteRequest ();
	}

	void OnRequestComplete(Request request) { //Entry point after a request is completed. Check here for success/error
		request.OnComplete -= OnRequestComplete;

		// A canceled request does not count as an attempt and skips retry and dialogs.
		if (request.state == Request.State.Canceled) {
			Cancel();
			return;
		}

		// Counted before the session and version checks, so those attempts also use up
		// auto-retries.
		attempts++;
		if (SessionExpired()) {
			StartCoroutine(RefreshSessionAndRestartApp());
			return;
		}
		if (OutdatedClientVersion()) {
			StartCoroutine(UpdateApp());
			return;
		}

		if (request.state != Request.State.Ok) { //request failed.
			Debug.LogWarning(string.Format("Request {0} has failed", request.GetType()));
		}

		if ( ShouldAutoRetry() ) {
			state = State.WaitingForTimedRetry;
			// Started by name so Cancel and OnDestroy can stop it with
			// StopCoroutine("RetryTimer").
			StartCoroutine("RetryTimer");
		}
		else if (request.state == Request.State.Ok) {
			Exit(Result.Success);
		}
		else if (!ShowFailureDialog()) {
			Exit(Result.Failed);
		}
	}

	float RetryWaitTime() {
		if (retryTimes.Count <= 0) {
			return 0;
		}

		float retryTime = retryTimes[attemptTimeIndex];
		// With times [1, 2, 5], waits are 1, 2, 5, 5, ...; the index never passes the last entry.
		attemptTimeIndex = Mathf.Clamp(attemptTimeIndex + 1, 0, retryTimes.Count - 1); // Ensure last retry wait time is repeated for all subsequent attempts

		return retryTime;
	}

	void Cancel () {
        StopCoroutine("RetryTimer");
		DestroyActivityPanel();
        Exit(Result.Canceled);
    }

    void Exit(Result result) {
		state = State.Final;
		this.result = result;
		NotifyComplete();
	}

	void OnClickCancel() {
		// During a timed wait no request is running, so cancel exits directly instead of
		// cancelling the request.
		if (state == State.WaitingForTimedRetry) {
			Cancel();
		}				
		if ((state == State.WaitingForRequest || state == State.WaitingForRetry) && IsCancelAllowed(CancelFlags.InProgress)) {
			RequestHandler.instance.CancelRequest(request);
		}
	}

	void DestroyActivityPanel() {
		if (activityPanel != null) {
			EventDelegate.Remove(activityPanel.cancelButton.onClick, OnClickCancel);
			activityPanel.Destroy();
			activityPanel = null;
		}
	}

	IEnumerator RetryTimer() {
		yield return new WaitForSeconds(RetryWaitTime());

		state = State.WaitingForRetry;
		ExecuteRequest();
	}

	protected override void OnDestroy() {
		// Ensure that we cancel pending operations and remove references to delegates
		if (state == State.WaitingForRequest || state == State.WaitingForRetry) {
			request.OnComplete -= OnRequestComplete;
		}
		if (state == State.WaitingForTimedRetry) {
			StopCoroutine("RetryTimer");
		}

		DestroyActivityPanel();
		base.OnDestroy();
	}
}
