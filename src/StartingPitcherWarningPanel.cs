/*
 * Fills a two-button dialog whose message, built from the roster.startingPitcherReset template,
 * names the old pitcher, the slot's pitcher energy and the new pitcher.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class StartingPitcherWarningPanel : BasePanel
{  
    public UIButton cancelButton;
    public UIButton continueButton;
    public UILabel header;
    public UILabel messageLabel;

    public static StartingPitcherWarningPanel Create()
    {
        return PanelHelper.Create<StartingPitcherWarningPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener c = new ClickListener();
        c.Attach(cancelButton);
        c.Attach(continueButton);
        return c;
    }

    /// <summary>
    /// The arguments go to string.Format as {0} old pitcher name, {1} slotResult.GetPitcherEnergy()
    /// and {2} new pitcher name, so the template's placeholders must follow that order.
    /// </summary>
    public void Init(PlayerResult newPitcher, PlayerResult oldPitcher, PitcherSlotResult slotResult)
    {
        header.text = StringTable.GetExpandedString("roster.startingPitcherResetHeader");
        messageLabel.text = string.Format(StringTable.GetExpandedString("roster.startingPitcherReset"), 
            oldPitcher.PlayerName, slotResult.GetPitcherEnergy(), newPitcher.PlayerName);
    }
}
