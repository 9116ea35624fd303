// Stand-in for NGUI's UIToggle: a checkbox or, with a group number, one of a set of radio buttons; raises onChange with UIToggle.current set.
using System.Collections.Generic;

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;
	static readonly List<UIToggle> mActiveToggles = new List<UIToggle>();

	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value, true); }
	}

	/// <summary>The toggle of the group that is on, among the enabled toggles.</summary>
	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle toggle in mActiveToggles)
			if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
		return null;
	}

	/// <summary>Changes the state; turning a grouped toggle on turns the others of its group off first. onChange runs only on a change and when notify is set.</summary>
	public void Set(bool state, bool notify)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle other in mActiveToggles.ToArray())
				if (other != this && other != null && other.group == group && other.mIsActive) other.Set(false, notify);
		}
		mIsActive = state;
		if (!notify) return;
		UIToggle previous = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = previous; }
	}

	protected virtual void OnEnable() { if (!mActiveToggles.Contains(this)) mActiveToggles.Add(this); }
	protected virtual void OnDisable() { mActiveToggles.Remove(this); }

	/// <summary>Click message: flips the toggle; a grouped toggle that is on stays on.</summary>
	protected virtual void OnClick()
	{
		if (!enabled || (group != 0 && mIsActive)) return;
		value = !mIsActive;
	}
}
