/*
 * Shows the player's game history. It registers a back-only nav handle, then fetches history for
 * the current session id. A failed request ends the command at once. An empty history shows a "no
 * results" confirmation and then ends. Otherwise it opens a history panel and handles clicks until
 * the panel's back button is pressed. The nav handle is released in OnExit and the panel in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameHistoryCommand : TypedBaseCommand<GameHistoryCommand>
{
	private GameHistoryPanel gameHistoryPanel;
	private MenuNavCommand.NavHandle navHandle;

	protected override void OnRun()
	{
		StartCoroutine(History());
	}
	
	private IEnumerator History()
	{
		CreateHandle();
		
		GetGameHistory getGameHistoryRequest = new GetGameHistory();
		getGameHistoryRequest.args.sid = ApplicationSession.Instance.sessionId;
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, getGameHistoryRequest, "Getting Game History");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		
		if(erc.result != ExecuteRequestCommand.Result.Success)
		{
			NotifyComplete();
			yield break;
		}
		
		if (getGameHistoryRequest.response.result.gameResults.Count == 0)
		{
	        ConfirmationCommand cc = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, "NO HISTORY RESULTS", "NO RESULTS", "RESULTS");
			yield return StartCoroutine(cc.RunAndWait());
			cc.Destroy();

			NotifyComplete();
			yield break;
		}
		
		gameHistoryPanel = GameHistoryPanel.Create();
		gameHistoryPanel.Init(getGameHistoryRequest.response.result);
		
        // The same listener is awaited on every pass, and Pop takes the clicked object. The
        // rematch and detail buttons do nothing, so the loop just waits for the next click.
        ClickListener click = gameHistoryPanel.CreateClicklistener();
		while (true)
		{
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            if (clickTarget == gameHistoryPanel.backButton.gameObject)
			{
                NotifyComplete();
                yield break;
            }
			else if (clickTarget.name == "ButtonRematch")
			{
			}
			else if (clickTarget.name == "ButtonDetail")
			{
			}
		}
	}
	
	private void OnBackButton()
	{
		// The nav bar's back button exits the command directly. The panel's own back button goes
		// through NotifyComplete instead.
		Exit();
	}

	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		// The template returns the handle that is registered, and that returned handle replaces
		// the field.
		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	protected override void OnExit()
	{
		// Removes the handle registered in CreateHandle.
		MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }
    
    protected override void OnDestroy()
	{
		// The panel exists only when history was non-empty.
		if (gameHistoryPanel != null)
		{
			gameHistoryPanel.Destroy();
		}
	}
}
