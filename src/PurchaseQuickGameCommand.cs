/*
 * Shows the offer to unlock the quick game and reports the player's answer in result; nothing is
 * bought here. Create builds and initialises the panel before the command runs. RunInternal waits
 * for one click, and only a click on ButtonOK sets Ok.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class PurchaseQuickGameCommand : TypedBaseCommand<PurchaseQuickGameCommand>
{
    public enum Result
    {
        Back,
        Failure,
        Ok
    }
    
    /// <summary>
    /// Starts as Back, the enum's zero value, so any click other than ButtonOK and an exit through
    /// the back button both leave Back. Failure is never set here.
    /// </summary>
    public PurchaseQuickGameCommand.Result result;
    
    private PurchaseQuickGamePanel purchasePanel;
    private MenuNavCommand.NavHandle navHandle;

    public static PurchaseQuickGameCommand Create(BaseCommand parent, QuickGameUnlockResult quickGameUnlock)
    {
        PurchaseQuickGameCommand ret = TypedBaseCommand<PurchaseQuickGameCommand>.Create(parent);
        ret.purchasePanel = PurchaseQuickGamePanel.Create();
        ret.purchasePanel.Init(quickGameUnlock);
        return ret;
    }
    
    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Premium;
        navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        navHandle.onBack = OnBackButton;
        navHandle.creator = this.gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }
    
    protected override IEnumerator RunInternal()
    {
        CreateHandle();
        
        ClickListener click = purchasePanel.CreateClickListener();
        yield return StartCoroutine(click);
        
        GameObject clickTarget = click.Pop();
        switch (clickTarget.name)
        {
            case "ButtonOK":
                result = Result.Ok;
                break;
        }
        
        // Removed as soon as the choice is made, before the caller acts on result.
        MenuNavCommand.Instance.DestroyHandle(navHandle);
    }

    private void OnBackButton()
    {
        Exit();
    }
    
    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        // The panel is also destroyed on exit, since back leaves through Exit rather than through
        // the end of RunInternal.
        OnDestroy();
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (purchasePanel != null)
        {
            purchasePanel.Destroy();
        }
    }
}
