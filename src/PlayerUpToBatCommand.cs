/*
 * Shows the player-up-to-bat panel, plays its animation, waits for one click on it and then
 * notifies completion. The panel is destroyed with the command.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO.Results;

public class PlayerUpToBatCommand : TypedBaseCommand<PlayerUpToBatCommand>
{
	PlayerUpToBatPanel		playerUpToBatPanel;
	
	protected override void OnRun()
	{
		playerUpToBatPanel = PlayerUpToBatPanel.Create();
		StartCoroutine(MainFlow());
	}
	
	private IEnumerator MainFlow()
	{
		yield return StartCoroutine(playerUpToBatPanel.PlayAnimation ());
		
		// The listener is created only after the animation finishes, so the command cannot
		// complete before the animation ends.
		ClickListener click = playerUpToBatPanel.CreateClickListener ();
		yield return StartCoroutine(click);
		
		NotifyComplete();
	}
	
	protected override void OnDestroy()
	{
		if ( playerUpToBatPanel != null )
		{
			playerUpToBatPanel.Destroy();
		}
	}
}
