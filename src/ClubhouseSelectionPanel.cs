/*
 * Shows the entry choice between searching for a clubhouse and creating one, with the creation
 * price shown next to the create button.
 */
using UnityEngine;

public class ClubhouseSelectionPanel : BasePanel
{
    [Header("Buttons")]
    public UIButton searchButton;
    public UIButton createButton;

    [Header("Labels")]
    public UILabel clubhouseCreationCost;

    public static ClubhouseSelectionPanel Create()
    {
        ClubhouseSelectionPanel panel = PanelHelper.Create<ClubhouseSelectionPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        // The price label is filled once, when the panel is created; later changes to the price do
        // not reach an open panel.
        panel.clubhouseCreationCost.text = ClubhouseLogic.ClubhouseCreationPrice.ToString();
        return panel;
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach(searchButton);
        listener.Attach(createButton);

        return listener;
    }
}
