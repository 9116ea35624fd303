// Stand-in for NGUI's UIButton: runs its onClick list when clicked while enabled, with UIButton.current set.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			if (mIsEnabled == value) return;
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>Click message (UICamera.Notify / SendMessage "OnClick").</summary>
	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
