// Stand-in for NGUI's UIButtonColor: gives the target widget the color of the control's state.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	Color mDefaultColor = Color.white;
	bool mHasDefault;

	public Color defaultColor
	{
		get
		{
			if (!mHasDefault)
			{
				UIWidget widget = TargetWidget();
				if (widget != null) mDefaultColor = widget.color;
				mHasDefault = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mHasDefault = true;
		}
	}

	/// <summary>Switches state and colors the target widget; without tweening the change is always instant.</summary>
	public virtual void SetState(State state, bool instant)
	{
		Color def = defaultColor;
		mState = state;
		UIWidget widget = TargetWidget();
		if (widget == null) return;
		switch (state)
		{
			case State.Hover: widget.color = hover; break;
			case State.Pressed: widget.color = pressed; break;
			case State.Disabled: widget.color = disabledColor; break;
			default: widget.color = def; break;
		}
	}

	UIWidget TargetWidget()
	{
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		return target != null ? target.GetComponent<UIWidget>() : null;
	}
}
