/*
 * Plays a bundle reveal for a purchase. OnRun builds the reveal panel from the PurchaseResult
 * given to Create, starts a VIP reminder child command and shows its panel, then runs the panel's
 * intro, reveal and close-down in order before exiting. OnDestroy tears down both the reminder and
 * the panel.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BundleOpeningCommand : TypedBaseCommand<BundleOpeningCommand>
{
    private VIPReminderCommand vipReminder;
    private BundleItemRevealPanel revealPanel;
    private PurchaseResult purchaseResult;

    /// <summary>
    /// Use this factory so purchaseResult is set before OnRun reads it in CreatePanel.
    /// </summary>
    public static BundleOpeningCommand Create(BaseCommand parent, PurchaseResult result)
    {
        var command = TypedBaseCommand<BundleOpeningCommand>.Create(parent);
        command.purchaseResult = result;
        return command;
    }

    /// <summary>
    /// Case-sensitive substring test: "starter_bundle_1" gives true, "Bundle" gives false.
    /// </summary>
    public static bool ShowBundleOpening(string sku)
    {
        return sku.Contains("bundle");
    }

    protected override void OnRun()
    {
        CreatePanel();
        CreateVIPReminder();
        StartCoroutine(Reveal());
    }

    private IEnumerator Reveal()
    {
        yield return StartCoroutine(revealPanel.Intro());
        yield return StartCoroutine(revealPanel.Reveal());
        yield return StartCoroutine(revealPanel.CloseDown());
        Exit();
    }

    private void CreatePanel()
    {
        revealPanel = BundleItemRevealPanel.Create();
        revealPanel.Init(purchaseResult);
    }

    private void CreateVIPReminder()
    {
        vipReminder = TypedBaseCommand<VIPReminderCommand>.Create(this);
        vipReminder.Run();
        vipReminder.ShowPanel();
    }

    protected override void OnDestroy()
    {
        if (vipReminder != null)
            vipReminder.Destroy();

        if (revealPanel != null)
            revealPanel.Destroy();
    }
}
