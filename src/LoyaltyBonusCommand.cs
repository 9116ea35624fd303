/*
 * Asks the user for an email address, sends it in a loyalty bonus request and applies the returned
 * items and balance to the session's user. Input comes from a click loop that ends on cancel, or
 * on OK with a non-empty email. The request then runs as a child ExecuteRequestCommand. Only on
 * success is the reward applied, the user flagged as granted and any sub-containers opened through
 * PackOpeningCommand. The navigation handle is dropped in OnExit and the panel in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class LoyaltyBonusCommand : TypedBaseCommand<LoyaltyBonusCommand>
{
    private LoyaltyBonusPanel loyaltyBonusPanel;
    private MenuNavCommand.NavHandle navHandle;

    protected override IEnumerator RunInternal()
    {
        CreateHandle();
        loyaltyBonusPanel = LoyaltyBonusPanel.Create();

        ClickListener click = loyaltyBonusPanel.CreateClicklistener();

        while (true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();

            // Buttons are told apart by GameObject name; cancel ends the command with no request
            // sent.
            if (clickTarget.name == "ButtonCancel")
            {
                yield break;
            }

            if (clickTarget.name == "ButtonOK")
            {
                // OK with an empty field is ignored and the loop waits for the next click; only a
                // non-empty email leaves the loop.
                if (!string.IsNullOrEmpty(loyaltyBonusPanel.emailInput.value))
                    break;
            }
        }

        LoyaltyBonusRequest loyaltyBonusRequest = new LoyaltyBonusRequest();
        loyaltyBonusRequest.args.email = loyaltyBonusPanel.emailInput.value;

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, loyaltyBonusRequest, "Loyalty Bonus");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On a failed request nothing is applied and the granted flag stays unset.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        UserLogic.HandleItemContainer(loyaltyBonusRequest.response.result.itemContainer);
        UserLogic.BalanceUpdate(loyaltyBonusRequest.response.result.balance);
        ApplicationSession.Instance.activeUser.userResult.isLoyaltyRewardGranted = true;

        // Hack to prevent flashing of the FTE talk as it closes too fast.
        loyaltyBonusPanel.Hide(true);

        // Pack opening runs only when the container has sub-containers; otherwise the command ends
        // after hiding the panel.
        if (loyaltyBonusRequest.response.result.itemContainer.subContainers != null)
        {
            yield return StartCoroutine(OpenPack(loyaltyBonusRequest.response.result.itemContainer));
        }
    }

    private IEnumerator OpenPack(ItemContainerResult itemContainer)
    {
        PackOpeningCommand packOpeningCommand = PackOpeningCommand.Create(this, itemContainer);
        yield return StartCoroutine(packOpeningCommand.RunAndWait());
        packOpeningCommand.Destroy();
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (loyaltyBonusPanel != null)
        {
            loyaltyBonusPanel.Destroy();
        }
    }
}
