/*
 * Shows an inventory-full panel under a back-only nav bar with premium currency, waits for one
 * click and routes by the clicked object's name. Training and combine hand off to deep links, and
 * the slot button runs a purchase. After buying, the command exits with Success if the inventory
 * is no longer over capacity; otherwise it refreshes the panel and listens again. Back exits with
 * result still None.
 */
using System;
using System.Collections;

public class CheckInventoryCommand : TypedBaseCommand<CheckInventoryCommand>
{
    public enum Result
    {
        None,
        Success,
    }

    // public
    public CheckInventoryCommand.Result result
    {
        get;
        private set;
    }

    // private

    private InventoryFullPanel inventoryFullPanel;
    private MenuNavCommand.NavHandle navHandle;

    protected override void OnRun()
    {
        CreateHandle();
        CreateInventoryFullPanel();
        StartCoroutine(HandleInput());
    }

    private void CreateInventoryFullPanel()
    {
        inventoryFullPanel = InventoryFullPanel.Create();
        inventoryFullPanel.Init();
    }

    private void DestroyInventoryFullPanel()
    {
        if (inventoryFullPanel != null)
        {
            inventoryFullPanel.Destroy();
        }
    }

    private IEnumerator HandleInput()
    {
        // A fresh listener is created on every pass, including the restart from BuyInventorySlots.
        ClickListener click = inventoryFullPanel.CreateClicklistener();
        yield return StartCoroutine(click);
        var clickTarget = click.Pop();

        // Matching is by GameObject name; a click on any other object ends this coroutine without
        // listening again.
        if (clickTarget.name.Equals("ButtonTraining"))
        {
            // Neither deep-link branch sets result or calls Exit in this method.
            ApplicationCommand.instance.MenuDeeplinkInterject(new TrainingDeepLink());
        }
        else if (clickTarget.name.Equals("ButtonCombine"))
        {
            ApplicationCommand.instance.MenuDeeplinkInterject(new CombineDeepLink());
        }
        else if (clickTarget.name.Equals("ButtonInvSlot"))
        {
            StartCoroutine(BuyInventorySlots());
        }
    }

    private IEnumerator BuyInventorySlots()
    {
        // The panel is hidden rather than destroyed, so it can be refreshed and shown again if
        // capacity is still exceeded.
        inventoryFullPanel.Hide(true);
        var inventoryCommand = TypedBaseCommand<PurchaseInventorySpaceCommand>.Create(this);
        yield return StartCoroutine(inventoryCommand.RunAndWait());
        inventoryCommand.Destroy();

        // Once back under capacity the command exits; otherwise the panel is refreshed, shown and
        // listened to again.
        if (!UserLogic.IsInventoryOverCapacity())
        {
            result = CheckInventoryCommand.Result.Success;
            Exit();
            yield break;
        }

        inventoryFullPanel.Refresh();
        inventoryFullPanel.Hide(false);
        StartCoroutine(HandleInput());
    }

    private void OnBackButton()
    {
        Exit();
    }

    private void CreateHandle()
    {
        // onBack is set on the handle passed into the template, and the template's returned handle
        // replaces navHandle before the currency flags are applied.
        navHandle = new MenuNavCommand.NavHandle ();
        navHandle.onBack = OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Premium;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        DestroyInventoryFullPanel();
    }
}
