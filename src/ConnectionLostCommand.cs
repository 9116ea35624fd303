/*
 * Shows one shared lost-connection panel and keeps each running command waiting until the player
 * clicks it. All instances share the static panel and click listener through a reference count,
 * and each adds its own click handler. The panel is destroyed only when the last active instance
 * deactivates.
 */
using UnityEngine;
using System.Collections;

/**
* Inform the user that they are no longer connected to the game server.
* Not allowed to proceed past this command, and data shouldn't be trusted on other panels.
*/
public class ConnectionLostCommand : TypedBaseCommand<ConnectionLostCommand>
{
	private static ConnectionLostPanel connectionPanel = null;
	private static ClickListener clickListener;
	/// <summary>
	/// Counts the active instances using the shared panel. With two instances it goes 1, then 2.
	/// When the first finishes it drops to 1 and the panel stays; when the second finishes it
	/// reaches 0 and the panel is destroyed.
	/// </summary>
	private static int count = 0;
	private bool isActive = false;
	private bool isClicked = false;
	
	protected override IEnumerator RunInternal()
	{
		Activate();
		
		while (!isClicked)
		{
			yield return null;
		}
		
		Deactivate();
	}
	
	private void Activate()
	{
		if (isActive) return;
		
		CreateConnectionPanel();
		// Must come after CreateConnectionPanel, because that call creates the shared listener on
		// first use.
		StartListening();
		
		isActive = true;
	}
	
	private void Deactivate()
	{
		if (! isActive) return;
		
		// Unsubscribes before DestroyConnectionPanel, which may set the shared listener to null.
		StopListening();
		DestroyConnectionPanel();
		
		isActive = false;
	}
	
	private void CreateConnectionPanel()
	{
		if (connectionPanel == null)
		{
			connectionPanel = ConnectionLostPanel.Create();
			clickListener = connectionPanel.CreateClickListener();
			// The static handler empties the listener's queue on every click, while the
			// per-instance handlers only set a flag.
			clickListener.OnClick += ConsumeClicks;
		}
		
		count ++;
	}
	
	private void DestroyConnectionPanel()
	{
		count --;
		
		if (count <= 0)
		{
			clickListener.OnClick -= ConsumeClicks;
			clickListener = null;
			
			if (connectionPanel != null)
			{
				connectionPanel.Destroy();
			}
			
			connectionPanel = null;
		}
	}
	
	private void StartListening()
	{
		clickListener.OnClick += OnClick;
	}
	
	private void StopListening()
	{
		clickListener.OnClick -= OnClick;
	}
	
	private void OnClick()
	{
		isClicked = true;
	}
	
	private static void ConsumeClicks()
	{
		clickListener.PopAll();
	}
	
	protected override void OnDestroy()
	{
		// The isActive guard stops this from decrementing the count a second time after
		// RunInternal has already deactivated.
		Deactivate();
		
		base.OnDestroy();
	}
}
