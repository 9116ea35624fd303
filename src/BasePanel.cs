/*
 * Shared behaviour for UI panels: helpers that act on every UIPanel below this object, inactive
 * ones included, and coroutines that wait one frame before repositioning grids, tables and scroll
 * views. Subclasses that return true from DoWeNeedAPanelInitFade start with transparent panels for
 * one frame after Awake. Yielding 1 in these coroutines waits a single frame.
 */
using System.Collections;
using UnityEngine;

public class BasePanel : MonoBehaviour
{
	private void Awake()
	{
		if(DoWeNeedAPanelInitFade)
		{
			StartCoroutine(DelayedPanelVisibility());
		}
	}
	
	public void Destroy()
	{
		// Disabling first stops the panels right away, since Destroy only removes the object at
		// the end of the frame.
		DisableForDestroy();
		Destroy(gameObject);
	}
	
	virtual public bool DoWeNeedAPanelInitFade { get { return false; } }
	
	public void Hide(bool hide)
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel panel in panels)
		{
			panel.alpha = (hide)? 0 : 1;
			// Refresh runs only when showing; hiding just zeroes alpha.
			if(!hide) { panel.Refresh(); }
		}
	}
	
	public void OffsetDepth(int offset)
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel panel in panels)
		{
			// Shifts every depth by the same amount and keeps their relative order: depths 3 and 4
			// with offset 10 become 13 and 14.
			panel.depth += offset;
			panel.Refresh();
		}
	}
	
	virtual public void SetDirty()
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel panel in panels)
		{
			panel.SetDirty();
		}	
	}
	

	
	private void DisableForDestroy()
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel panel in panels)
		{
			panel.enabled = false;
		}
	}

	//it seems that panel inits can sometimes occur before widgets are repositioned, etc, with the panel is enabled.
	//this causes all sorts of other artifacts, like panels not initing positions. For those panels, we init them as invisible.
	private IEnumerator DelayedPanelVisibility()
	{
		// The panel list is captured once, so panels added during the wait stay untouched; alpha
		// returns to 1 even if Hide(true) ran in between.
		UIPanel[] allPanels = GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel p in allPanels)
		{
			p.alpha = 0;
		}
		yield return (1);
		
		foreach(UIPanel p in allPanels)
		{
			p.alpha = 1;
		}
	}

	protected IEnumerator OneTick(UIGrid grid)
	{
		yield return 1;
		grid.Reposition();
	}

	protected IEnumerator OneTick(UITable table)
	{
		yield return 1;
		table.Reposition();
	}

	protected IEnumerator SortWrapContentAlphabetically(UIWrapContent wrapContent)
	{
		yield return 1;
		
		wrapContent.enabled = true;
		wrapContent.SortAlphabetically();
	}

	protected IEnumerator OneTick(UIScrollView scrollView, Vector2 amount, bool scrollBars = false)
	{
		yield return 1;
		scrollView.SetDragAmount(amount.x, amount.y, false);
	}

	protected IEnumerator ScrollViewToEnd(UITable table, UIScrollView scrollView, Vector2 amount, bool scrollBars = false)
	{
		yield return 1;
		
		// First frame repositions the table and resets the view, second frame applies the drag
		// amount, so the drag acts on the updated layout.
		table.Reposition();
		scrollView.ResetPosition();
		yield return 1;
		
		scrollView.SetDragAmount(amount.x, amount.y, scrollBars);
	}	
	
	private Vector3 LocalPosition(Vector3 refPosition, int zOffset)
	{
		// Moves this object in world space so its z equals refPosition.z, then returns the
		// resulting local position with zOffset added to z; the transform itself keeps the
		// unshifted z.
		Vector3 globalPos = transform.position;
		globalPos.z = refPosition.z;
		transform.position = globalPos;
		
		Vector3 localPos = transform.localPosition;
		localPos.z += zOffset;
		return localPos;
	}
}
