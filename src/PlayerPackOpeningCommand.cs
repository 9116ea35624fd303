/*
 * Plays a player-pack reveal and reports completion once the player has made a choice. On run it
 * registers a menu-navigation handle built from the all-hidden template. It then starts a
 * coroutine that creates the reveal panel from the purchase result and reward tier, plays the
 * reveal, waits for a click and then for the selection, destroys the panel and calls
 * NotifyComplete. Exiting unregisters the same navigation handle.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO.Results;


public class PlayerPackOpeningCommand : TypedBaseCommand<PlayerPackOpeningCommand>
{
    private PlayerPackOpeningPanel playerPackOpeningPanel;
    private PurchasePositionalPlayerPackResult playerPackData;
    private RewardTier playerPackRewardTier;
    private MenuNavCommand.NavHandle navHandle;
    private ClickListener click = null;

    /// <summary>
    /// Both values must be set before OnRun, because ShowPackOpening passes them straight to
    /// PlayerPackOpeningPanel.Create.
    /// </summary>
    public static PlayerPackOpeningCommand Create(BaseCommand parent, PurchasePositionalPlayerPackResult playerPackData, RewardTier playerPackRewardTier)
    {
        var result = Create(parent);

        result.playerPackData = playerPackData;
        result.playerPackRewardTier = playerPackRewardTier;
        return result;
    }

    protected override void OnRun()
    {
        CreateHandle();

        StartCoroutine(MainFlow());
    }

    IEnumerator MainFlow()
    {
        yield return StartCoroutine(ShowPackOpening());
        
        NotifyComplete();
    }

    IEnumerator ShowPackOpening()
    {
        playerPackOpeningPanel = PlayerPackOpeningPanel.Create(playerPackData, playerPackRewardTier);
        yield return StartCoroutine(playerPackOpeningPanel.RevealRewards());

        // Each step waits for the one before it. The click listener only starts after the reveal
        // animation ends, and SelectionMade only runs after a click.
        ClickListener click = playerPackOpeningPanel.CreateClicklistener();
        yield return StartCoroutine(click);

        yield return StartCoroutine(playerPackOpeningPanel.SelectionMade());

        playerPackOpeningPanel.Destroy();
    }

    void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        // The template returns the handle that is actually registered, so it replaces the new one.
        // OnExit passes this same instance to DestroyHandle.
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);

        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);

        base.OnExit();
    }
}
