/*
 * Shows a configurable popup from a GenericPopupConfig.Popup. Init records how many buttons the
 * config lists, expands the title, subtitle, message and button labels with the given variables,
 * then applies a style. Callers build the click listener after Init and map a clicked button's
 * index back to its configured action through GetButtonAction.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericPopupPanel : BasePanel {
	/// <summary>
	/// Counts the configured buttons, even when the close button is enabled and the main buttons
	/// are hidden.
	/// </summary>
	public int ActiveButtonCount {
		get { return activeButtonCount; }
	}

	public UIButton[] mainButtons;
	public UIButton closeButton;

	public UILabel titleLabel;
	public UILabel subTitleLabel;
	public UILabel messageLabel;

	private int activeButtonCount;
	private GenericPopupConfig.Popup attributes;

	public static GenericPopupPanel Create() {
		GenericPopupPanel panel = PanelHelper.Create<GenericPopupPanel>("GenericPopUpPanel", UIRoot.Scaling.ConstrainedOnMobiles);
		return panel;
	}

	public void Init(GenericPopupConfig.Popup attributes, Dictionary<string, string> variables) {
		activeButtonCount = attributes.buttons.Length;
		this.attributes = attributes;
		ApplyAttributes(attributes, variables);

		switch(attributes.style) {
			default:
				ApplyDefaultStyle(attributes);
				break;
		}
	}

	public GenericPopupConfig.PopupAction GetButtonAction(int index) {
		// An index outside the configured buttons, such as -1, yields PopupAction.Default instead
		// of throwing.
		if (index < 0 || index >= attributes.buttons.Length) {
			return GenericPopupConfig.PopupAction.Default;
		}
		return attributes.buttons[index].action;
	}

	public ClickListener CreateClickListener() {
		ClickListener clickListener = new ClickListener();
		for (int i = 0; i < activeButtonCount; i++) {
			clickListener.Attach(mainButtons[i]);
		}
		if (closeButton.gameObject.activeSelf) {
			clickListener.Attach(closeButton);
		}
		return clickListener;
	}

	private void ApplyDefaultStyle(GenericPopupConfig.Popup attributes) {
	}

	private void ApplyAttributes(GenericPopupConfig.Popup attributes, Dictionary<string, string> variables) {
		titleLabel.text = StringTable.Expand(attributes.title, variables);
		subTitleLabel.text = StringTable.Expand(attributes.subtitle, variables);
		messageLabel.text = StringTable.Expand(attributes.message, variables);

		int totalButtonsUsed = 0;
		// totalButtonsUsed counts every slot, so it is also the config index: with three slots,
		// two configured buttons and no close button, slots 0 and 1 are shown and slot 2 is
		// hidden.
		foreach(UIButton mainButton in mainButtons) {
			if (attributes.enableCloseButton || totalButtonsUsed >= activeButtonCount) {
				mainButton.gameObject.SetActive(false);
			} else {
				mainButton.gameObject.SetActive(true);
				mainButton.GetComponentInChildren<UILabel>().text = StringTable.Expand(attributes.buttons[totalButtonsUsed].label, variables);
				mainButton.GetComponentInChildren<UILabel>().color = attributes.buttons[totalButtonsUsed].textColor;
			}
			totalButtonsUsed++;
		}

		closeButton.gameObject.SetActive(attributes.enableCloseButton);
	}
}
