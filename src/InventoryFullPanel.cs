/*
 * Shows the player's inventory bar and a priced offer to buy more slots, alongside training and
 * combine buttons. Init creates the InventoryBar from its prefab and fills the labels. Refresh
 * only refills them, so Init must run first or inventoryBar is still null.
 */
using UnityEngine;

public class InventoryFullPanel : BasePanel {

    public GameObject inventoryBarPrefab;
    public GameObject inventoryBarParent;

    public UIButton trainingButton;
    public UIButton combineButton;
    public UIButton buyInventoryButton;

    public UILabel inventorySlots;
    public UILabel inventoryCost;
    InventoryBar inventoryBar;
    public static InventoryFullPanel Create() {

        var panel = PanelHelper.Create<InventoryFullPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClicklistener() {
        var clicklistener = new ClickListener();

        clicklistener.Attach(trainingButton);
        clicklistener.Attach(combineButton);
        clicklistener.Attach(buyInventoryButton);

        return clicklistener;
    }


    public void Init() {
        inventoryBar = InventoryBar.CreateFromPrefab(inventoryBarPrefab, inventoryBarParent);
        InitData();
    }



    public void Refresh() {
        InitData();
    }

    void InitData() {
        inventoryBar.Init(false);
        // The number shown is the purchase step size from settings, not the current slot total.
        inventorySlots.text = string.Format("BUY {0}\nINVENTORY SLOTS", ApplicationSession.Instance.settings.inventoryStepSize);
        inventoryCost.text = ApplicationSession.Instance.activeUser.balance.inventoryIncreasePrice.ToString();
        // Once the inventory has reached the cap, the buy button is hidden. Nothing here re-shows
        // it, so a later Refresh keeps it hidden.
        if (ApplicationSession.Instance.activeUser.balance.maxInventorySize == ApplicationSession.Instance.settings.inventoryCap) {
            buyInventoryButton.gameObject.SetActive(false);
        }
    }
}
