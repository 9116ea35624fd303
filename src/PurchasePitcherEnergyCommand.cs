/*
 * Lets the player buy a pitcher energy pack for one pitcher slot and exposes the updated slot
 * through SlotResult. RunInternal loops on clicks from the energy panel, and clicks on objects
 * without a PitcherEnergyPack are ignored. An unaffordable pack opens InsufficientFundsCommand and
 * returns to the loop. An affordable pack leads to a yes/no confirmation, after which the command
 * ends whatever the answer. PurchasePack sends the slot id and pack sku, then updates the roster
 * slot and the balance from the response.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class PurchasePitcherEnergyCommand : TypedBaseCommand<PurchasePitcherEnergyCommand>
{
    private InsufficientFundsCommand fundsCommand;
    private ConfirmationCommand confirm;
    private PitcherEnergyPurchasePanel energyPanel;
    private PitcherSlotEntry slotEntry;
    private MenuNavCommand.NavHandle navHandle;
    private bool stayInCommand = true;

    /// <summary>
    /// Stays null unless PurchasePack succeeds, so a non-null value marks a completed purchase.
    /// </summary>
    public PitcherSlotResult SlotResult {get; private set;}

    public static PurchasePitcherEnergyCommand Create(BaseCommand parent, PitcherSlotEntry slotEntry)
    {
        PurchasePitcherEnergyCommand ret = TypedBaseCommand<PurchasePitcherEnergyCommand>.Create(parent);
        ret.slotEntry = slotEntry;
        return ret;
    }
    
    protected override IEnumerator RunInternal()
    {
        CreateHandle();
    
        energyPanel = PitcherEnergyPurchasePanel.Create();
        energyPanel.Init();
        
        ClickListener click = energyPanel.CreateClickListener();
        while (stayInCommand)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            PitcherEnergyPack pack = clickTarget.GetComponent<PitcherEnergyPack>();
            if (pack != null)
            {
                // Price and currency both come from the pack definition, so packs may be priced in
                // different currencies.
                if (!GameLogic.HasEnoughCurrency(pack.EnergyDef.price, pack.EnergyDef.currency))
                {
                    // The energy panel is passed to the funds command; after it finishes, the loop
                    // waits for the next click.
                    fundsCommand = InsufficientFundsCommand.Create(this, pack.EnergyDef.currency, energyPanel);
                    yield return StartCoroutine(fundsCommand.RunAndWait());
                    fundsCommand.Destroy();
                }
                else
                {
                    // The panel is hidden while the confirmation is up and shown again before any
                    // purchase request.
                    energyPanel.Hide(true);
                    confirm = ConfirmationCommand.Create(this, 
                                                                      ConfirmationPanel.ConfirmationType.Choice,
                                                                      null, 
                                                                      "WOULD YOU LIKE TO PURCHASE THIS PITCHER STARTS PACK?",
                                                                      "PURCHASE",
                                                                      "PITCHER STARTS");
                    yield return StartCoroutine(confirm.RunAndWait());
                    confirm.Destroy();
                    energyPanel.Hide(false);
                    if (confirm.Result == ConfirmationCommand.ConfirmationResult.Yes)
                    {
                        yield return StartCoroutine(PurchasePack(pack));
                    }               
                    // The command ends whether the answer was yes or no, and whether or not the
                    // purchase succeeded.
                    yield break;
                }
            }
        }
    }
    
    private IEnumerator PurchasePack(PitcherEnergyPack pack)
    {
        PurchasePitcherEnergyRequest pitcherEnergyRequest = new PurchasePitcherEnergyRequest();
        pitcherEnergyRequest.args.slotId = slotEntry.Result.slotId;
        pitcherEnergyRequest.args.sku = pack.EnergyDef.sku;
        
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, pitcherEnergyRequest, "Purchasing Pitcher Starts");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }
        // The slot and the balance come from the same response; the roster slot is updated first.
        RosterLogic.UpdatePitcherSlot(pitcherEnergyRequest.response.result.slot);
        UserLogic.BalanceUpdate(pitcherEnergyRequest.response.result.balance);
        SlotResult = pitcherEnergyRequest.response.result.slot;
    }
    
    private void OnBackButton()
    {
        // Back completes the command without a purchase, leaving SlotResult null.
        NotifyComplete();
    }
    
    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Premium;    

        // The handle returned by TemplateStreakTimer, built from the fields set above, is the one
        // registered.
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }
    
    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (energyPanel != null)
        {
            energyPanel.Destroy();
        }
    }
}
