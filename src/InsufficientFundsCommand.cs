/*
 * Shows a purchase prompt when the player lacks a currency, hiding caller-supplied panels behind
 * it while it is up. Create stores the currency type and the panels; RunInternal sets up an
 * all-hidden nav handle, hides those panels, shows the funds panel and waits for a button. Close
 * or cancel shows the panels again. Purchase hides the prompt, runs the premium or basic purchase
 * command to completion, and then shows the panels again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Baseball.DAO.Results;
using P31.RestKit;

public class InsufficientFundsCommand : TypedBaseCommand<InsufficientFundsCommand>
{
    /// <summary>
    /// Panels hidden while the prompt is up. It is null when Create got no panel, and every loop
    /// over it checks for that.
    /// </summary>
    List<BasePanel> panelsToHide;
    InsufficientFundsPanel fundsPanel;
    MenuNavCommand.NavHandle navHandle;

	bool stayInCommand = true;
	CurrencyType currencyType = CurrencyType.Basic;

    public InsufficientFundsCommand()
    {
    }

    public static InsufficientFundsCommand Create(BaseCommand parent, CurrencyType currencyType, BasePanel panel = null)
    {
        var cmd = TypedBaseCommand<InsufficientFundsCommand>.Create(parent);
		cmd.currencyType = currencyType;

		// A null panel leaves panelsToHide null rather than an empty list.
		if (panel != null)
		{
			cmd.panelsToHide = new List<BasePanel>();
			cmd.panelsToHide.Add(panel);
		}
        
		return cmd;
    }

	public static InsufficientFundsCommand Create(BaseCommand parent, CurrencyType currencyType, List<BasePanel> panelsToHide)
	{
		var cmd = TypedBaseCommand<InsufficientFundsCommand>.Create(parent);
		cmd.currencyType = currencyType;

		cmd.panelsToHide = panelsToHide;

		return cmd;
	}

	protected override IEnumerator RunInternal()
    {
		CreateHandle();
		SetInsufficientFundsMessageVisibleState(true);

        fundsPanel = InsufficientFundsPanel.Create();
        var click = fundsPanel.CreateClickListener();
        fundsPanel.Init(currencyType);

        // A click on any other button name falls through the switch, and the loop waits for the
        // next click.
        while (stayInCommand)
		{
			yield return StartCoroutine(click);

			switch (click.Pop().name)
			{
				case "ButtonClose":
				SetInsufficientFundsMessageVisibleState(false);
                yield break;

			case "ButtonCancel":
				SetInsufficientFundsMessageVisibleState(false);
				yield break;

			case "ButtonPurchase":
				fundsPanel.Hide(true);

				// A premium shortfall goes to the credit purchase flow; every other currency type
				// goes to the basic currency purchase.
				if (currencyType == CurrencyType.Premium)
				{
					var creditCommand = TypedBaseCommand<CreditPurchaseCommand>.Create(this);
					yield return StartCoroutine(creditCommand.RunAndWait());
					creditCommand.Destroy();
				}
				else
				{
					var basicCurrencyCommand = TypedBaseCommand<PurchaseBasicCurrencyCommand>.Create(this);
					yield return StartCoroutine(basicCurrencyCommand.RunAndWait());
					basicCurrencyCommand.Destroy();
				}

				if (panelsToHide != null)
				{
					foreach (BasePanel panel in panelsToHide)
					{
						panel.Hide(false);
					}
				}

				yield break;
			}
        }

		OnExit();
    }

	private void CreateHandle()
	{
		navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	/// <summary>
	/// Passing true calls Hide(true) on each panel, and passing false calls Hide(false).
	/// </summary>
	private void SetInsufficientFundsMessageVisibleState(bool state)
	{
		if (panelsToHide != null)
		{
			foreach (BasePanel panel in panelsToHide)
			{
				panel.Hide(state);
			}
		}
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

    /// <summary>
    /// fundsPanel is still null if the command is destroyed before RunInternal creates it.
    /// </summary>
    protected override void OnDestroy()
    {
		if (fundsPanel != null)
		{
			fundsPanel.Destroy();
		}
    }
}
