/*
 * Asks the player to confirm a purchase shown on a token button and reports the choice through
 * CommandResult. RunInternal waits for one click. Deny ends with the default Cancel. A purchase
 * without a token and without enough premium currency hands off to InsufficientFundsCommand and
 * also ends as Cancel, and anything else sets Accept. Navigation stays blocked for the whole run,
 * and OnDestroy removes both the handle and the panel.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class PurchaseConfirmationCommand : TypedBaseCommand<PurchaseConfirmationCommand>
{
    public enum Result
    {
        Cancel,
        Accept
    }

    private TokenButton.TokenButtonParams tokenButtonParams;
    private PurchaseConfirmPanel confirmationPanel;
    private MenuNavCommand.NavHandle navHandle;
    /// <summary>
    /// Defaults to Cancel, the enum's zero value, and is only ever changed to Accept.
    /// </summary>
    public PurchaseConfirmationCommand.Result CommandResult{get; private set;}

    public static PurchaseConfirmationCommand Create(BaseCommand parent, TokenButton.TokenButtonParams tokenButtonParams)
    {
        PurchaseConfirmationCommand ret = TypedBaseCommand<PurchaseConfirmationCommand>.Create(parent);
        ret.tokenButtonParams = tokenButtonParams;

        return ret;
    }

    protected override IEnumerator RunInternal()
    {
        CreateHandle();

        confirmationPanel = PurchaseConfirmPanel.Create();
        confirmationPanel.acceptButton.Init(tokenButtonParams);
        ClickListener click = confirmationPanel.CreateClicklistener();
        yield return StartCoroutine(click);

        GameObject clickTarget = click.Pop();
        if (clickTarget == confirmationPanel.denyButton.gameObject) yield break;

        if (PromptForInsufficientCurrency())
        {
            confirmationPanel.Hide(true);
            InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, tokenButtonParams.currencyType);
            yield return StartCoroutine(fundsCommand.RunAndWait());
            fundsCommand.Destroy();
            yield break;
        }

        CommandResult = PurchaseConfirmationCommand.Result.Accept;
        if (tokenButtonParams.useToken)
        {
            // When paying with a token, the command waits for the button's count-down animation
            // before finishing.
            yield return StartCoroutine(confirmationPanel.acceptButton.DecrementCountWaitingForAnimationToFinish());
        }
    }

    private bool PromptForInsufficientCurrency()
    {
        // Token purchases never prompt; otherwise the cost is checked against premium currency.
        return !tokenButtonParams.useToken && !GameLogic.HasEnoughCurrency(tokenButtonParams.cost, CurrencyType.Premium);
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateDisallowNavigation(new MenuNavCommand.NavHandle());
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnDestroy()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        if (confirmationPanel != null)
        {
            confirmationPanel.Destroy();
        }
    }
}
