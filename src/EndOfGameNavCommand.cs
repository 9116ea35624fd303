/*
 * Owns the Next button panel shared by the end-of-game steps. It creates and shows the panel,
 * waits for one click per step and plays the chosen sound, and later hides and destroys the panel.
 * UseCollectSound switches which sound later clicks play.
 */
using UnityEngine;
using System.Collections;

public class EndOfGameNavCommand : TypedBaseCommand<EndOfGameNavCommand>
{
	EndOfGameNavPanel navPanel;
	
	public EndOfGameNavCommand()
	{
	}
	
	public IEnumerator CreateNavPanel()
	{
		navPanel = EndOfGameNavPanel.Create();
		yield return StartCoroutine(ShowNextButton());
	}

	public IEnumerator DestroyNavPanel()
	{
		yield return StartCoroutine(HideNextButton());
		navPanel.Destroy();
	}

	/// <summary>
	/// Each call creates a new listener, so each step waits for its own click.
	/// </summary>
	public IEnumerator WaitForNext()
	{
		var click = navPanel.CreateClickListener();
		yield return StartCoroutine(click);
		navPanel.PlaySound();
	}

	/// <summary>
	/// Reads the sounds from the panel, so it must run after CreateNavPanel.
	/// </summary>
	public void UseCollectSound(bool shouldUseCollectSound)
	{
		navPanel.currentSoundToPlay = (shouldUseCollectSound) ? navPanel.collectButtonSound : navPanel.defaultButtonSound;
	}

	public IEnumerator ShowNextButton()
	{
		yield return StartCoroutine(navPanel.ShowNextButton());
	}

	public IEnumerator HideNextButton()
	{
		yield return StartCoroutine(navPanel.HideNextButton());
	}

	protected override void OnDestroy()
	{
		if (navPanel != null)
		{
			navPanel.Destroy();
		}
	}
}
