/*
 * Runs a training step in which the player must drag the aim cursor in the strike zone for a total
 * of requiredDragTime seconds. RunInternal plays the intro, builds the strike-zone and batting
 * panels, then polls each frame until enough drag time has built up. The batting panel's press and
 * drag callbacks drive a small state machine. A press moves it from waiting to dragging, and a
 * release before the goal sends it back to waiting with a keep-aiming prompt. Each drag adds frame
 * time, and LateUpdate moves the cursor only while dragging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FTEAimDragCommand : TypedBaseCommand<FTEAimDragCommand>
{
	FTESwingTrainingMenuPanel fteMenuPanel;
	FTEMessagePanel fteMessagePanel;
	StrikeZonePanel strikeZonePanel;



	InGameBattingPanel battingPanel;
	float totalDragTime;
	bool isAimPressed;
	bool showedRewards;
	float requiredDragTime = 3f;
	State state;
	Vector2 aimPos = new Vector2(0.5f, 0.5f);
	Vector2 aimPressPos = new Vector2(0.5f, 0.5f);

	public FTEAimDragCommand()
	{
	}

	enum State
	{
		None,
		WaitingForUser,
		Dragging,
	}

	bool DraggingFTEFinished { get { return totalDragTime >= requiredDragTime; } }

	public static FTEAimDragCommand Create(BaseCommand parent,FTESwingTrainingMenuPanel menuPanel, FTEMessagePanel messagePanel)
	{
		FTEAimDragCommand battingSwingTutorialCommand = Create(parent);
		battingSwingTutorialCommand.fteMenuPanel = menuPanel;
		battingSwingTutorialCommand.fteMessagePanel = messagePanel;
		return battingSwingTutorialCommand;
	}

	public static FTEAimDragCommand CreateWithoutRewards(BaseCommand parent,FTESwingTrainingMenuPanel menuPanel, FTEMessagePanel messagePanel) {
		FTEAimDragCommand command = Create( parent, menuPanel, messagePanel);
		// Marking rewards as already shown makes RunInternal skip the flair step after the drag
		// goal is met.
		command.showedRewards = true;
		return command;
	}

	protected override IEnumerator RunInternal()
	{
		yield return StartCoroutine(fteMessagePanel.Intro());
		RenderObjectController.instance.PrepareBatting();

		CreateStrikeZonePanel();
		CreateBattingPanel();
		WaitForUser();

		//our game end resolution. wait nicely until complete.
		while (!DraggingFTEFinished)
		{
			yield return 0;
		}

		//cleanup
		DestroyStrikeZonePanel(); //destroy FTE strikezone

		//clear out this old text and show flair reward
		fteMessagePanel.HideMessage();
		if (!showedRewards)
		{
			showedRewards = true;
			yield return StartCoroutine(fteMessagePanel.ShowFlair());
		}
		EventLogic.LogBattingTutorialEvent (EventLogic.EventName.BattingTutorialAimerMove);
	}

	void CreateStrikeZonePanel()
	{
		strikeZonePanel = StrikeZonePanel.Create();
		
		strikeZonePanel.pitchInfoWidget.gameObject.SetActive(false);
		strikeZonePanel.crosshair.gameObject.SetActive(false);
		strikeZonePanel.aimCursor.SetRadius(0, 150);
	}
	void DestroyStrikeZonePanel()
	{
		if (strikeZonePanel != null)
		{
			strikeZonePanel.Destroy();
			strikeZonePanel = null;
		}
	}
	void CreateBattingPanel()
	{
		battingPanel = InGameBattingPanel.Create();

		battingPanel.enableSettingsButton = false;
		battingPanel.showReadyWidgetImmediately = true;
		battingPanel.onPress += HandlePress;
		battingPanel.onDrag += HandleDrag;
	}
	void DestroyBattingPanel()
	{
		if (battingPanel != null)
		{
			battingPanel.onPress -= HandlePress;
			battingPanel.onDrag -= HandleDrag;

			battingPanel.Destroy();
			battingPanel = null;
		}
	}
	void WaitForUser()
	{
		state = State.WaitingForUser;
		battingPanel.WaitForUser();
	}
	void HandlePress(bool isPressed, Vector2 pos)
	{
		isAimPressed = isPressed;
		aimPressPos = pos;

		if (isPressed)
		{
			// Only a press while waiting starts a drag; presses in other states just update the
			// stored position.
			if (state == State.WaitingForUser) { ChangeState(); }

		}
		else //finger lifted
		{
			ResolveState();
		}

	}
	void ChangeState()
	{
		if (!DraggingFTEFinished)
		{
			state = State.Dragging;
			fteMenuPanel.Hide(true);
			fteMessagePanel.SetAndShowMessage(StringTable.GetExpandedString("fte.aim"));
		}
		else
		{
			//dragging has resolved, clean up FTE
			fteMessagePanel.HideMessage();
			
		}

		// Batting begins on every press, whether or not the goal has already been reached.
		battingPanel.BeginBatting(true);
	}
	void ResolveState()
	{
		if (!DraggingFTEFinished)
		{
			fteMessagePanel.SetAndShowMessage(StringTable.GetExpandedString("fte.keepAiming"));
			fteMenuPanel.Hide(false);
			state = State.WaitingForUser;
			WaitForUser();

		}
	}
	
	void HandleDrag(Vector2 pos)
	{
		aimPressPos = pos;
		// Time is added per drag callback, not per second of contact. With one callback per frame
		// at 60 fps, the 3-second goal takes about 180 callbacks.
		totalDragTime += Time.deltaTime;

	}
	void UpdateAimPos()
	{
		if (strikeZonePanel == null) { return; }


		// When the finger is up, the cursor stays at its last pressed position.
		if (isAimPressed) { aimPos = aimPressPos; }

		Vector3 localPos = strikeZonePanel.ZoneToLocalPos(aimPos);
		GetAimCursor().transform.localPosition = localPos;
	}
	AimCursor GetAimCursor()
	{
		return strikeZonePanel.aimCursor;
	}
	void LateUpdate()
	{
		if (state == State.Dragging)
		{
			UpdateAimPos();
		}

	}

	protected override void OnDestroy()
	{
		// Destroys whichever panels still exist; the strike-zone panel is already gone if the drag
		// goal was reached.
		if (strikeZonePanel != null) { strikeZonePanel.Destroy(); }
		if (battingPanel != null) { battingPanel.Destroy(); }
	}

}
