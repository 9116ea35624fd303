/*
 * Provides a single debug overlay command. Create returns the existing instance if there is one,
 * and otherwise builds one with its panel hidden. Shift+Slash or a three-finger touch end toggles
 * the panel. A click loop dispatches on button names, and a panel event starts or stops a child
 * touch-visualizer command.
 */
using System.Collections;
using UnityEngine;
public class DebugCommand : BaseCommand
{
	/// <summary>
	/// Cleared in OnDestroy, so a later Create builds a new command and panel.
	/// </summary>
	private static DebugCommand instance = null;
	
	private TouchVisualCommand touchCommand = null;
	
	private DebugPanel debugPanel = null;

	/// Accessors
	public DebugPanel DebugPanel
	{
		get
		{
			return debugPanel;
		}
	}
	
	public static DebugCommand Instance
	{
		get
		{
			return instance;
		}
	}

	public static DebugCommand Create(BaseCommand parent)
	{
		if (instance == null)
		{
			DebugCommand command = TypedBaseCommand<DebugCommand>.Create(parent);
			command.debugPanel = DebugPanel.Create();
			command.debugPanel.gameObject.SetActive(false);
			
			instance = command;
		}
		
		return instance;
	}
	
	protected override void OnRun()
	{
		debugPanel.OnTouchVisualizer += OnHandleTouchVisualizer;
		
		StartCoroutine(RunAux());
	}
	
	protected IEnumerator RunAux()
	{
		ClickListener click = debugPanel.CreateClickListener();
		
		while(true)
		{
			yield return StartCoroutine(click);
			
			var clickTarget = click.Pop();
			
			// Clicks on objects whose names are not listed here are popped and ignored.
			switch (clickTarget.name)
			{
			case "Button_Section":
				debugPanel.MoveToNextSection();
				break;
				
			case "Button_MinMax":
				debugPanel.MinimizeMaximize();
				break;
				
			case "Button_Submit":
				debugPanel.ReflectionSubmit();
				break;

			case "Button_Background":
				debugPanel.ToggleBackground();
				break;
				
			case "Button_Close":
				debugPanel.gameObject.SetActive(! debugPanel.gameObject.activeSelf);
				break;

			case "Button_BattingTest":
				// The main menu command is searched for under the application command's object,
				// and the batting test runs only if one is found.
				MainMenuCommand mainMenu = FindCommand<MainMenuCommand>(ApplicationCommand.Instance.gameObject);
				if (mainMenu != null)
				{
					mainMenu.RunBattingTest();
				}
				break;
			}
		}
	}
	
	protected void OnHandleTouchVisualizer(bool enable)
	{
		// Allows at most one visualizer at a time, because touchCommand is reset to null only
		// after the previous one has finished.
		if (touchCommand == null && enable)
		{
			StartCoroutine(HandleTouchVisualCommand());
		}
		else if (touchCommand != null && !enable)
		{
			// Asks the running visualizer to stop. When its RunAndWait returns,
			// HandleTouchVisualCommand destroys it and clears the field.
			touchCommand.SetStopRunning(true);
		}
	}
	
	protected IEnumerator HandleTouchVisualCommand()
	{
		touchCommand = TypedBaseCommand<TouchVisualCommand>.Create(this);
		
		yield return StartCoroutine(touchCommand.RunAndWait());
		
		touchCommand.Destroy();
		touchCommand = null;
	}

	protected void Update()
	{
		// GetKeyDown is true only in the frame the key is pressed, so holding Shift+Slash toggles
		// the panel once.
		if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Input.GetKeyDown(KeyCode.Slash))
		{
			debugPanel.gameObject.SetActive(! debugPanel.gameObject.activeSelf);
		}
		else if (Input.touchCount == 3)
		{
			// Each touch that ends this frame flips the panel once. One touch ending shows or
			// hides it, and two ending together flip it back.
			for (int i = 0; i < Input.touchCount; i ++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Ended)
				{
					debugPanel.gameObject.SetActive(! debugPanel.gameObject.activeSelf);
				}
			}
		}
	}
	
	protected override void OnDestroy()
	{
		if (debugPanel != null)
		{
			debugPanel.OnTouchVisualizer -= OnHandleTouchVisualizer;
			debugPanel.Destroy();
		}
		
		instance = null;
	}
}
