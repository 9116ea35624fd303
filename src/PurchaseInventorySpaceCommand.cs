/*
 * Offers the player more inventory slots for premium currency and performs the purchase if
 * accepted. MainFlow reads the step size and price and routes a short balance through
 * InsufficientFundsCommand. It then asks for confirmation and calls PurchaseInventory on yes.
 * Every path ends with NotifyComplete. The nav handle hides all navigation while this runs and is
 * destroyed in OnExit.
 */
using System.Collections;
using UnityEngine;
using Baseball;
using Baseball.DAO.Results;

public class PurchaseInventorySpaceCommand : TypedBaseCommand<PurchaseInventorySpaceCommand>
{
    private MenuNavCommand.NavHandle navHandle;
    
    protected override void OnRun()
    {
        CreateHandle();
        StartCoroutine(MainFlow());
    }
    
    private IEnumerator MainFlow()
    {
        int inventorySpace = ApplicationSession.Instance.settings.inventoryStepSize;
        int goldCost = ApplicationSession.Instance.activeUser.balance.inventoryIncreasePrice;
        if (!GameLogic.HasEnoughCurrency(goldCost, CurrencyType.Premium))
        {
            InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Premium);
            yield return StartCoroutine(fundsCommand.RunAndWait());
            fundsCommand.Destroy();
            // The balance is checked again because the player may have bought currency in the
            // funds screen. If it is still short, the command completes without asking.
            if (!GameLogic.HasEnoughCurrency(goldCost, CurrencyType.Premium))
            {
                NotifyComplete();
                yield break;
            }
        }
        
        ConfirmationCommand confirm = ConfirmationCommand.Create(this, 
                                                          ConfirmationPanel.ConfirmationType.Choice,
                                                          null, 
                                                          "WOULD YOU LIKE TO PURCHASE " + inventorySpace + " MORE INVENTORY SLOTS FOR " + goldCost + " GOLD?",
                                                          "PURCHASE",
                                                          "INVENTORY SPACE");
        yield return StartCoroutine(confirm.RunAndWait());
        confirm.Destroy();
        if (confirm.Result == ConfirmationCommand.ConfirmationResult.Yes)
        {
            yield return StartCoroutine(PurchaseInventory());
        }   
        NotifyComplete();
    }
    
    private IEnumerator PurchaseInventory()
    {
        // The request carries no arguments; the server works out the purchase and returns the new
        // balance.
        PurchaseInventorySpaceRequest purchaseInventoryRequest = new PurchaseInventorySpaceRequest();
        
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, purchaseInventoryRequest, "Purchasing Inventory Space");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        
        // On a failed request the balance is not updated, and MainFlow still calls NotifyComplete.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }
        UserLogic.BalanceUpdate(purchaseInventoryRequest.response.result);
    }
    
    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.creator = this.gameObject.name;
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }
    
    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }
    
    protected override void OnDestroy()
    {
        // If MenuNavCommand is suspended when this command is destroyed, it is resumed here.
        if (MenuNavCommand.Instance.isSuspended)
        {
            MenuNavCommand.Instance.Resume();
        }
    }
}
