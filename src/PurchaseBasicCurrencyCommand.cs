/*
 * Runs the screen where the player buys basic currency bundles, looping on clicks until close or
 * back is pressed. BasicCurrency creates the nav handle and panel. For each clicked bundle it
 * either shows a not-enough-gold message or sends a purchase request and applies the returned
 * balance. DisallowNav and AllowNav bracket every nested confirmation or request, so menu
 * navigation is locked while it runs. OnExit destroys the nav handle and OnDestroy the panel.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class PurchaseBasicCurrencyCommand : TypedBaseCommand<PurchaseBasicCurrencyCommand>
{
    CurrencyPurchasePanel purchasePanel;
    MenuNavCommand.NavHandle navHandle;

    protected override void OnRun()
    {
        StartCoroutine(BasicCurrency());
    }

    protected override IEnumerator RunInternal()
    {
        StartCoroutine(BasicCurrency());
        yield break;
    }

    private IEnumerator BasicCurrency()
    {
        CreateHandle();
        CreatePanels();
        
        ClickListener click = purchasePanel.CreateClicklistener();
        // The same listener is started again on every pass, and the clicked object is taken with
        // Pop.
        while(true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            if (clickTarget.name == "ButtonClose" || clickTarget.name == "ButtonBack")
            {
                yield break;
            }
            // Any other click is taken to be a bundle button whose parent carries a
            // CurrencyBundleEntry.
            CurrencyBundleEntry entry = clickTarget.transform.parent.GetComponent<CurrencyBundleEntry>();
            // The bundle's price is compared with the premium balance; a price equal to the
            // balance counts as affordable.
            if (entry.Bundle.price > ApplicationSession.Instance.activeUser.balance.premium)
            {
                DisallowNav();
                ConfirmationCommand confirm = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, "NOT ENOUGH GOLD TO PURCHASE", "PURCHASE", "GOLD");
                
                yield return StartCoroutine(confirm.RunAndWait());
                confirm.Destroy();
                AllowNav();
            }
            else
            {
                DisallowNav();
                
                PurchaseBasicCurrencyRequest purchaseRequest = new PurchaseBasicCurrencyRequest();
                // Only the bundle's sku is sent; the response carries the new balance that is
                // applied below.
                purchaseRequest.args.sku = entry.Bundle.sku;
                
                ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, purchaseRequest, "PURCHASE BASIC CURRENCY");
                yield return StartCoroutine(erc.RunAndWait());
                erc.Destroy();
    
                if (erc.result != ExecuteRequestCommand.Result.Success)
                {
                    Debug.LogError("BASIC CURRENCY PURCHASE FAILED");
                    // On failure the flow ends with navigation unlocked so back can still exit.
                    AllowNav();
                    yield break;
                }

                // The balance from the response is applied before the completion message is shown.
                UserLogic.BalanceUpdate(purchaseRequest.response.result);

                ConfirmationCommand confirm = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, "PURCHASE COMPLETE", "PURCHASE", "COINS");

                yield return StartCoroutine(confirm.RunAndWait());
                confirm.Destroy();
                AllowNav();
           }
        }
    }
    
    private void DisallowNav()
    {
        navHandle = MenuNavCommand.TemplateDisallowNavigation(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }
    /// <summary>
    /// Restores the browsing state set in CreateHandle: back visible, both currencies displayed and
    /// no currency buttons enabled.
    /// </summary>
    private void AllowNav()
    {
        navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        navHandle.currencyDisplay = MenuNavCommand.SoftAndPremium;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    private void OnBackButton()
    {
        Exit();
    }
    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
        navHandle.currencyDisplay = MenuNavCommand.SoftAndPremium;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }
    
    private void CreatePanels()
    {
        // The panel is created with false when the parent is an InsufficientFundsCommand and with
        // true otherwise.
        purchasePanel = CurrencyPurchasePanel.Create(this.parent is InsufficientFundsCommand ? false : true);
        purchasePanel.Init();
    }
    
    private void DestroyPanels()
    {
        if (purchasePanel != null) purchasePanel.Destroy();
    }
    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }
    protected override void OnDestroy()
    {
        DestroyPanels();
    }
}
