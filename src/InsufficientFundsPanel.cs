/*
 * Shows a not-enough-currency message whose text and buttons depend on the currency type passed to
 * Init. Basic, Premium and unrecognised types get the buy-more prompt with cancel and purchase
 * buttons. Clubhouse basic tickets get the earn-tickets message with only a close button, since
 * that currency can't be bought here. Responses come back through the ClickListener from
 * CreateClickListener.
 */
using UnityEngine;

public class InsufficientFundsPanel : BasePanel {
    [Header("Buttons")]
    public UIButton cancelButton;
    public UIButton purchaseButton;
    public UIButton closeButton;

    [Header("Labels")]
    public UILabel panelMessage;

    [Header("Can Buy Currency Message")]
    public string canBuyCurrencyMessage = "Do you want to purchase more currency to make this transaction?";

    [Header("Must Close Panel Message")]
    public string mustEarnClubhouseBasicTicketsMessage = "You don’t have enough tickets to purchase. Join a Clubhouse and complete Daily Team Goals to earn more tickets.";

    public static InsufficientFundsPanel Create() {
        var panel = PanelHelper.Create<InsufficientFundsPanel>("InsufficientFundsPanel", UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClickListener() {
        var clickListener = new ClickListener();

        clickListener.Attach(cancelButton);
        clickListener.Attach(purchaseButton);
        clickListener.Attach(closeButton);

        return clickListener;
    }

    public void Init(CurrencyType currencyType) {
        SetInsufficientFundsMessage(currencyType);
    }

    private void SetInsufficientFundsMessage(CurrencyType currencyType) {
        switch (currencyType) {
            case CurrencyType.Basic:
                ShowCanBuyCurrencyMessage();
                break;
            case CurrencyType.Premium:
                ShowCanBuyCurrencyMessage();
                break;
            case CurrencyType.ClubhouseBasicTicket:
                ShowMustEarnClubhouseBasicTicketsMessage();
                break;
            default:
                // An unknown type is logged and then falls back to the purchase prompt, so the
                // label and buttons are still set.
                Debug.LogWarning("currency type of " + currencyType + " is not recognized");
                ShowCanBuyCurrencyMessage();
                break;
        }
    }

    private void ShowCanBuyCurrencyMessage() {
        panelMessage.text = canBuyCurrencyMessage;
        SetCanBuyCurrencyButtonsActiveState(true);
    }

    private void ShowMustEarnClubhouseBasicTicketsMessage() {
        panelMessage.text = mustEarnClubhouseBasicTicketsMessage;
        SetCanBuyCurrencyButtonsActiveState(false);
    }
    /// <summary>
    /// Keeps the two button sets mutually exclusive: true shows cancel and purchase and hides
    /// close, false does the reverse, so one way out of the panel is visible either way.
    /// </summary>
    private void SetCanBuyCurrencyButtonsActiveState(bool state) {
        cancelButton.gameObject.SetActive(state);
        purchaseButton.gameObject.SetActive(state);
        closeButton.gameObject.SetActive(!state);
    }
}
