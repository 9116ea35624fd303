using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The persistent navigation bar (back and next buttons, currency counters, streak timer). Each
/// screen pushes a NavHandle describing the bar it wants; the bar shows the topmost handle, and
/// its back and next buttons run that handle's onBack and onNext. The soft and premium currency
/// counters open the matching purchase screen when the top handle enables them.
/// </summary>
public class MenuNavCommand : TypedBaseCommand<MenuNavCommand>
{
	public enum ButtonState
	{
		Hidden,
		Visible,
		Enabled,
		Disabled,
		Normal,
	}

	[Flags]
	public enum CurrencyFlags
	{
		None = 0,
		Soft = 1,
		Premium = 2,
		Clubhouse = 4,
	}

	public enum ButtonType
	{
		Back,
		Next,
	}

	public enum ObjectState
	{
		Hidden,
		Visible,
	}

	/// <summary>
	/// What one screen wants the bar to show. A new handle hides everything.
	/// </summary>
	public class NavHandle
	{
		public string creator;
		public Action onBack;
		public Action onNext;
		public ButtonState backButtonState;
		public ButtonState nextButtonState;
		public CurrencyFlags currencyDisplay;
		public CurrencyFlags enabledCurrencyButtons;
		public ObjectState streakTimerState;
	}

	public const CurrencyFlags SoftAndPremium = CurrencyFlags.Soft | CurrencyFlags.Premium;
	public const CurrencyFlags AllCurrencyFlags = CurrencyFlags.Soft | CurrencyFlags.Premium | CurrencyFlags.Clubhouse;

	static MenuNavCommand instance;

	MenuNavPanel navPanel;
	List<NavHandle> handles = new List<NavHandle>();
	BaseCommand activeCommand;

	public static MenuNavCommand Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Creates and runs the single instance under the command root, with its panel; later calls
	/// return the existing one.
	/// </summary>
	public static MenuNavCommand Create()
	{
		if (instance == null)
		{
			instance = Create(null);
			instance.navPanel = MenuNavPanel.Create();
			if (ApplicationSession.Instance.activeUser != null)
			{
				instance.navPanel.Init();
			}
			instance.Run();
		}
		return instance;
	}

	#region Templates

	public static NavHandle TemplateAllHidden(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.backButtonState = ButtonState.Hidden;
		handle.nextButtonState = ButtonState.Hidden;
		handle.currencyDisplay = CurrencyFlags.None;
		handle.enabledCurrencyButtons = CurrencyFlags.None;
		handle.streakTimerState = ObjectState.Hidden;
		return handle;
	}

	public static NavHandle TemplateAllowBackOnly(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.backButtonState = ButtonState.Visible;
		handle.nextButtonState = ButtonState.Hidden;
		return handle;
	}

	public static NavHandle TemplateAllowNextOnly(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.backButtonState = ButtonState.Hidden;
		handle.nextButtonState = ButtonState.Visible;
		return handle;
	}

	/// <summary>
	/// Disables the shown nav buttons (hidden ones stay hidden) and the currency buttons, so the
	/// player can't leave the screen; the currency display is kept.
	/// </summary>
	public static NavHandle TemplateDisallowNavigation(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.backButtonState = Disallow(handle.backButtonState);
		handle.nextButtonState = Disallow(handle.nextButtonState);
		handle.enabledCurrencyButtons = CurrencyFlags.None;
		return handle;
	}

	/// <summary>
	/// Shows back and next and the soft and premium currencies with their buttons enabled.
	/// </summary>
	public static NavHandle TemplateNavAndCurrency(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.backButtonState = ButtonState.Visible;
		handle.nextButtonState = ButtonState.Visible;
		handle.currencyDisplay = SoftAndPremium;
		handle.enabledCurrencyButtons = SoftAndPremium;
		return handle;
	}

	public static NavHandle TemplateSoftCurrency(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.currencyDisplay = CurrencyFlags.Soft;
		handle.enabledCurrencyButtons = CurrencyFlags.Soft;
		return handle;
	}

	public static NavHandle TemplateStreakTimer(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.streakTimerState = ObjectState.Visible;
		return handle;
	}

	public static NavHandle TemplateNoStreakTimer(NavHandle handle)
	{
		handle = handle ?? new NavHandle();
		handle.streakTimerState = ObjectState.Hidden;
		return handle;
	}

	#endregion

	/// <summary>
	/// True when every flag in flag is set in flags; None never counts as set.
	/// </summary>
	public static bool TestCurrencyFlag(CurrencyFlags flags, CurrencyFlags flag)
	{
		return flag != CurrencyFlags.None && (flags & flag) == flag;
	}

	#region Handles

	/// <summary>
	/// Puts the handle on top (moving it there if it is already on the stack) and shows it.
	/// </summary>
	public NavHandle CreateHandle(NavHandle handle)
	{
		if (handle == null)
		{
			return null;
		}
		handles.Remove(handle);
		handles.Add(handle);
		ApplyTopHandle();
		return handle;
	}

	/// <summary>
	/// Shows the handle's changed fields if it is on top; a handle lower down takes effect when
	/// it comes back on top, and one not on the stack is ignored.
	/// </summary>
	public void UpdateHandle(NavHandle handle)
	{
		if (handle != null && handle == TopHandle)
		{
			ApplyTopHandle();
		}
	}

	/// <summary>
	/// Removes the handle; if it was on top, the handle below it is shown (or an empty bar).
	/// </summary>
	public void DestroyHandle(NavHandle handle)
	{
		if (handle == null)
		{
			return;
		}
		bool wasTop = handle == TopHandle;
		if (handles.Remove(handle) && wasTop)
		{
			ApplyTopHandle();
		}
	}

	public void ClearAllHandles()
	{
		handles.Clear();
		ApplyTopHandle();
	}

	#endregion

	/// <summary>
	/// Ends the purchase screen opened from the currency buttons, if any.
	/// </summary>
	public void ClearCommands()
	{
		if (activeCommand != null)
		{
			activeCommand.OnComplete -= HandleCommandComplete;
			activeCommand.Destroy();
			activeCommand = null;
		}
	}

	public void SetVip()
	{
		if (navPanel != null)
		{
			navPanel.SetVip();
		}
	}

	/// <summary>
	/// Handles the bar's clicks until the command is destroyed; while suspended, clicks wait.
	/// </summary>
	protected override IEnumerator RunInternal()
	{
		ClickListener click = navPanel.CreateClicklistener();
		while (true)
		{
			yield return StartCoroutine(click);

			while (!click.IsEmpty())
			{
				HandleClick(click.Pop());
			}
		}
	}

	NavHandle TopHandle
	{
		get { return handles.Count > 0 ? handles[handles.Count - 1] : null; }
	}

	static ButtonState Disallow(ButtonState state)
	{
		return state == ButtonState.Hidden ? ButtonState.Hidden : ButtonState.Disabled;
	}

	static bool IsClickable(ButtonState state)
	{
		return state != ButtonState.Hidden && state != ButtonState.Disabled;
	}

	void ApplyTopHandle()
	{
		if (navPanel == null)
		{
			return;
		}

		NavHandle top = TopHandle ?? TemplateAllHidden(new NavHandle());
		navPanel.UpdateNavButtons(top.backButtonState, top.nextButtonState);
		navPanel.UpdateCurrencyButtons(top.enabledCurrencyButtons);
		navPanel.UpdateCurrencies(top.currencyDisplay);
		navPanel.UpdateStreakTimer(top.streakTimerState);
	}

	void HandleClick(GameObject target)
	{
		NavHandle top = TopHandle;
		if (target == null || top == null)
		{
			return;
		}

		if (IsButton(navPanel.back.Button, target))
		{
			if (IsClickable(top.backButtonState) && top.onBack != null)
			{
				top.onBack();
			}
		}
		else if (IsButton(navPanel.next.Button, target))
		{
			if (IsClickable(top.nextButtonState) && top.onNext != null)
			{
				top.onNext();
			}
		}
		else if (IsButton(navPanel.soft.button, target))
		{
			if (activeCommand == null && TestCurrencyFlag(top.enabledCurrencyButtons, CurrencyFlags.Soft))
			{
				OpenPurchase(TypedBaseCommand<PurchaseBasicCurrencyCommand>.Create(this));
			}
		}
		else if (IsButton(navPanel.premium.button, target))
		{
			if (activeCommand == null && TestCurrencyFlag(top.enabledCurrencyButtons, CurrencyFlags.Premium))
			{
				OpenPurchase(TypedBaseCommand<CreditPurchaseCommand>.Create(this));
			}
		}
	}

	static bool IsButton(UIButton button, GameObject target)
	{
		return button != null && button.gameObject == target;
	}

	/// <summary>
	/// One purchase screen at a time: currency clicks while one is open are ignored.
	/// </summary>
	void OpenPurchase(BaseCommand command)
	{
		activeCommand = command;
		activeCommand.OnComplete += HandleCommandComplete;
		activeCommand.Run();
	}

	void HandleCommandComplete(BaseCommand command)
	{
		command.OnComplete -= HandleCommandComplete;
		command.Destroy();
		if (activeCommand == command)
		{
			activeCommand = null;
		}
	}

	protected override void OnDestroy()
	{
		if (navPanel != null)
		{
			navPanel.Destroy();
		}
		if (instance == this)
		{
			instance = null;
		}
	}
}
