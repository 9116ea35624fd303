/*
 * Runs the checks that come before the main menu in a fixed order: the platform product list,
 * unfinished purchases (with a bundle opening when the purchased SKU calls for one), the daily
 * login bonus, VIP perks, system messages and the login prompt. Each step runs only when its logic
 * class reports it is needed. It runs as a child command that is awaited and destroyed before the
 * next check. MainMenuCommand runs this command on first entry and again after every child command
 * returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A command that handles the transition into main menu by running through the various pre-main menu flows (store, daily loing, etc)
/// </summary>
public class MainMenuIntroCommand : TypedBaseCommand<MainMenuIntroCommand>
{
    protected override IEnumerator RunInternal()
    {
        if (PurchaseLogic.DoWeNeedToGetPlatformProductList)
        {
            VerifyProductListCommand verifyProductListCommand = PurchaseCommandFactory.CreateVerifyProductListCommand(this);
            yield return StartCoroutine(verifyProductListCommand.RunAndWait());
            verifyProductListCommand.Destroy();
        }

        if (PurchaseLogic.HasUnfinishedTransactions)
        {
            ConfirmPurchasesCommand confirmPurchasesCommand = PurchaseCommandFactory.CreateConfirmPurchasesCommand(this);
            yield return StartCoroutine(confirmPurchasesCommand.RunAndWait());
            confirmPurchasesCommand.Destroy();

            // Uses the result left on confirmPurchasesCommand after it ran, so a bundle opening
            // follows only a confirmed purchase.
            if (ShowBundleOpening(confirmPurchasesCommand))
            {
                BundleOpeningCommand bundleOpeningCommand = BundleOpeningCommand.Create(this, confirmPurchasesCommand.result);
                yield return StartCoroutine(bundleOpeningCommand.RunAndWait());
                bundleOpeningCommand.Destroy();
            }
        }

        if (DailyLoginLogic.HasDailyLoginBonusAvailable)
        {
            DailyLoginCommand loginBonusCommand = TypedBaseCommand<DailyLoginCommand>.Create(this);
            yield return StartCoroutine(loginBonusCommand.RunAndWait());
            loginBonusCommand.Destroy();
        }

        if (VIPLogic.HasPerksToCollect)
        {
            VIPPerksCommand perksCommand = TypedBaseCommand<VIPPerksCommand>.Create(this);
            yield return StartCoroutine(perksCommand.RunAndWait());
            perksCommand.Destroy();
        }

        if (SystemMessageCommand.DoWeNeedToShowCommand())
        {
            SystemMessageCommand systemMessageCommand = TypedBaseCommand<SystemMessageCommand>.Create(this);
            yield return StartCoroutine(systemMessageCommand.RunAndWait());
            systemMessageCommand.Destroy();
        }

        // Last in the order, so the login prompt appears only after all purchase, reward and
        // message screens have closed.
        if (LoginPromptLogic.HasLoginPrompt)
        {
            LoginPromptCommand loginPromptCommand = TypedBaseCommand<LoginPromptCommand>.Create(this);
            yield return StartCoroutine(loginPromptCommand.RunAndWait());
            loginPromptCommand.Destroy();
        }
    }

    /// <summary>
    /// Returns false when the purchase confirmation produced no result or a result with no SKU;
    /// otherwise BundleOpeningCommand decides from the SKU.
    /// </summary>
    private bool ShowBundleOpening(ConfirmPurchasesCommand confirmPurchasesCommand)
    {
        if (confirmPurchasesCommand.result == null)
        {
            return false;
        }
        if (confirmPurchasesCommand.result.sku == null)
        {
            return false;
        }

        return BundleOpeningCommand.ShowBundleOpening(confirmPurchasesCommand.result.sku);
    }
}
