// Stand-in for NGUI's UIDragDropItem: an object dragged by UI messages and dropped on a UIDragDropContainer or back home.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag and Drop Item")]
public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	/// <summary>The items being dragged now.</summary>
	public static List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

	public Restriction restriction = Restriction.None;
	public float pressAndHoldDelay = 1f;
	public bool interactable = true;

	protected Transform mTrans;
	protected Transform mParent;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected bool mDragging;
	protected bool mPressed;
	protected float mDragStartTime;

	protected virtual void Awake()
	{
		mTrans = transform;
	}

	/// <summary>With PressAndHold, dragging starts once the press has lasted pressAndHoldDelay.</summary>
	protected virtual void Update()
	{
		if (restriction == Restriction.PressAndHold && mPressed && !mDragging && RealTime.time >= mDragStartTime) StartDragging();
	}

	protected void OnPress(bool isPressed)
	{
		if (!interactable) return;
		mPressed = isPressed;
		if (isPressed) mDragStartTime = RealTime.time + pressAndHoldDelay;
	}

	/// <summary>Drag message: a restricted item starts only when the touch moved along its axis (PressAndHold starts in Update).</summary>
	protected void OnDragStart()
	{
		if (!interactable || !enabled) return;
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		Vector2 delta = touch != null ? touch.totalDelta : Vector2.zero;
		if (restriction == Restriction.PressAndHold) return;
		if (restriction == Restriction.Horizontal && Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) return;
		if (restriction == Restriction.Vertical && Mathf.Abs(delta.y) < Mathf.Abs(delta.x)) return;
		StartDragging();
	}

	protected void OnDrag(Vector2 delta)
	{
		if (mDragging) OnDragDropMove(delta);
	}

	/// <summary>The release drops the item on the object under the finger (UICamera.hoveredObject).</summary>
	protected void OnDragEnd()
	{
		if (mDragging) StopDragging(UICamera.hoveredObject);
	}

	protected virtual void StartDragging()
	{
		if (!interactable || mDragging) return;
		mDragging = true;
		OnDragDropStart();
	}

	/// <summary>Ends the drag, dropping the item on the given surface.</summary>
	public void StopDragging(GameObject go)
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(go);
	}

	/// <summary>Registers the drag and notes where the item came from.</summary>
	protected virtual void OnDragDropStart()
	{
		if (!draggedItems.Contains(this)) draggedItems.Add(this);
		if (mTrans == null) mTrans = transform;
		mParent = mTrans.parent;
		mGrid = mParent != null ? mParent.GetComponentInParent<UIGrid>() : null;
		mTable = mParent != null ? mParent.GetComponentInParent<UITable>() : null;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	/// <summary>Puts the item under the container of the surface (its reparent target), else back under its old parent,
	/// repositions the old and the new grid or table, then ends the drag.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mTrans == null) mTrans = transform;
		UIGrid oldGrid = mGrid;
		UITable oldTable = mTable;
		UIDragDropContainer container = surface != null ? surface.GetComponentInParent<UIDragDropContainer>() : null;
		if (container != null)
		{
			mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			Vector3 pos = mTrans.localPosition;
			pos.z = 0f;
			mTrans.localPosition = pos;
		}
		else if (mParent != null)
		{
			mTrans.parent = mParent;
		}

		mParent = mTrans.parent;
		mGrid = mParent != null ? mParent.GetComponentInParent<UIGrid>() : null;
		mTable = mParent != null ? mParent.GetComponentInParent<UITable>() : null;
		if (oldGrid != null && oldGrid != mGrid) oldGrid.Reposition();
		if (oldTable != null && oldTable != mTable) oldTable.Reposition();
		if (mGrid != null) mGrid.Reposition();
		if (mTable != null) mTable.Reposition();
		OnDragDropEnd();
	}

	/// <summary>The drag is over: the item leaves draggedItems.</summary>
	protected virtual void OnDragDropEnd()
	{
		draggedItems.Remove(this);
	}
}
