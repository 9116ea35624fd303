/*
 * Turns screen touches during an at-bat into callbacks. The state moves from WaitingForUser to
 * Batting to Resolving through WaitForUser, BeginBatting and EndBatting, and settings clicks count
 * only while waiting. Start wires the press, drag and button events and starts the ready-widget
 * coroutine. Presses and drags are reduced to one active touch, reported both as a clamped
 * position in the drag widget and as a raw pixel offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameBattingPanel : BasePanel {
	public Action<bool, Vector2> onPress;
	public Action<Vector2> onDrag;
	public Action<Vector2> onDragUnclamped;

	public Action onClickSettings;
	public Action onClickCamera;

	public UIWidget readyWidget;
	public UIWidget tapWidget;
	public UIWidget dragWidget;
	public UIPlayTween playTween;

	public UIButton settingsButton;
	public UIButton cameraButton;

	public bool enableSettingsButton;
	public bool showReadyWidgetImmediately;

	private State state;
	/// <summary>
	/// Ids of touches currently down, oldest first; the last one is the touch whose movement is
	/// reported.
	/// </summary>
	private List<int> activeTouchIdList = new List<int>();

	private enum State
	{
		None,
		WaitingForUser,
		Batting,
		Resolving
	}

	public static InGameBattingPanel Create() {
		return PanelHelper.Create<InGameBattingPanel>("InGameBattingPanel", UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public void WaitForUser() {
		state = State.WaitingForUser;

		settingsButton.gameObject.SetActive(enableSettingsButton);

		playTween.Play(false);
	}

	public void BeginBatting(bool enableAim) {
		state = State.Batting;

		settingsButton.gameObject.SetActive(false);

		playTween.Play(true);
	}
	public void EndBatting() {
		state = State.Resolving;
		readyWidget.gameObject.SetActive(false);
		settingsButton.gameObject.SetActive(false);
	}

	private void Start() {
		UIEventListener listener = UIEventListener.Get(tapWidget.gameObject);
		listener.onPress += OnPress;
		listener.onDrag += OnDrag;

		listener = UIEventListener.Get(settingsButton.gameObject);
		listener.onClick += OnClickSettings;

		listener = UIEventListener.Get(cameraButton.gameObject);
		listener.onClick += OnClickCamera;

		StartCoroutine(ShowReadyWidget());
	}

	IEnumerator ShowReadyWidget() {
		bool hasSession = ApplicationSession.Instance.activeGameSession != null && PlayLogic.CurrentPlay != null;
		// The ready widget appears only when a session and play exist and the home-run meter is at
		// 100 or more, after a 2-second delay unless showReadyWidgetImmediately is set.
		bool isHomeRunAvailable = hasSession && PlayLogic.CurrentPlay.homerunMeterValue >= 100;

		readyWidget.gameObject.SetActive(false);
		if (!isHomeRunAvailable) yield break;

		if (!showReadyWidgetImmediately) {
			yield return new WaitForSeconds(2f);
		}

		readyWidget.gameObject.SetActive(true);
	}
	private void OnClickSettings(GameObject go) {
		if (state != State.WaitingForUser) {
			return;
		}

		if (onClickSettings != null)
			onClickSettings();
	}
	private void OnClickCamera(GameObject go) {
		if (onClickCamera != null)
			onClickCamera();
	}

	private void OnPress(GameObject go, bool isPress) {
		if (isPress) {
			UICamera.MouseOrTouch touch = UICamera.currentTouch;
			// Only the first finger down sends a press; a later finger takes over and is reported
			// as a drag of its own movement.
			bool first = activeTouchIdList.Count == 0;
			touch.dragStarted = true;
			activeTouchIdList.Add(UICamera.currentTouchID);
			if (first) {
				NotifyPress(true, touch);
			} else {
				NotifyDrag(touch);
			}
		} else {
			activeTouchIdList.Remove(UICamera.currentTouchID);
			// Lifting the last finger sends the release; lifting one of several fingers reports a
			// drag for the most recent remaining touch instead.
			if (activeTouchIdList.Count == 0) {
				NotifyPress(false, UICamera.currentTouch);
			} else {
				// Retarget to previous touch
				UICamera.MouseOrTouch touch = UICamera.GetTouch(activeTouchIdList[activeTouchIdList.Count - 1], false);
				NotifyDrag(touch);
			}
		}
	}

	private void OnDrag(GameObject go, Vector2 drag) {
		int count = activeTouchIdList.Count;
		// Movement of any finger but the most recent is ignored.
		if (count > 0 && UICamera.currentTouchID == activeTouchIdList[count - 1]) {
			NotifyDrag(UICamera.currentTouch);
		}
	}

	private void NotifyPress(bool isPressed, UICamera.MouseOrTouch touch) {
		if (onPress != null) {
			onPress(isPressed, GetZonePos(touch));
		}
	}

	private void NotifyDrag(UICamera.MouseOrTouch touch) {
		if (onDrag != null) {
			onDrag(GetZonePos(touch));
		}
		if (onDragUnclamped != null) {
			onDragUnclamped(touch.totalDelta);
		}
	}

	private Vector2 GetZonePos(UICamera.MouseOrTouch touch) {
		// The touch's total movement since press is divided by the drag widget's size and offset
		// by half, so no movement maps to (0.5, 0.5); for a 200-wide widget a 50-pixel move right
		// gives 0.75, and a 150-pixel move gives 1.25, clamped to 1.
		Vector2 topLeftToTouch = touch.totalDelta;
		Vector2 totalSize = dragWidget.localSize;
		return new Vector2(
			Mathf.Clamp01((topLeftToTouch.x / totalSize.x) + 0.5f),
			Mathf.Clamp01((topLeftToTouch.y / totalSize.y) + 0.5f));
	}
}
