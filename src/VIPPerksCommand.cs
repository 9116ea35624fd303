/*
 * Shows the VIP perks reveal with all nav hidden and waits for any click. It then claims the VIP
 * bonus from the server, plays the collect animation and exits. The claim always finishes before
 * the collect animation starts.
 */
using System.Collections;


public class VIPPerksCommand : TypedBaseCommand<VIPPerksCommand>
{
    private VIPPerksPanel perksPanel;
    private MenuNavCommand.NavHandle navHandle;

    protected override IEnumerator RunInternal()
    {
        CreateHandle();
        CreatePanel();

        yield return StartCoroutine(RevealPerks());
    }

    private IEnumerator RevealPerks()
    {
        yield return StartCoroutine(perksPanel.ShowPerks());

        ClickListener click = perksPanel.CreateClicklistener();
        yield return StartCoroutine(click);

        yield return StartCoroutine(Collect());
        yield return StartCoroutine(perksPanel.CollectPerks());

        Exit();
    }

    /// <summary>
    /// On a failed request the perks are not applied locally, but RevealPerks still plays the
    /// collect animation and exits.
    /// </summary>
    private IEnumerator Collect()
    {
        ClaimVipBonusRequest vipRequest = new ClaimVipBonusRequest();
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, vipRequest, "Collecting Perks");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }
        VIPLogic.CollectPerks(vipRequest.response.result);
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    private void CreatePanel()
    {
        perksPanel = VIPPerksPanel.Create();
        perksPanel.Init();
    }

    /// <summary>
    /// Removes the all-hidden handle set in CreateHandle.
    /// </summary>
    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
    }

    protected override void OnDestroy()
    {
        if (perksPanel != null)
        {
            perksPanel.Destroy();
        }
    }
}
