/*
 * Shows a manager intervention notice. The title and click prompt come from the string table, and
 * the rule's own message is shown upper-cased. The noClick object is the only thing attached to
 * the click listener.
 */
using System;
using Baseball.DAO.Results;
using UnityEngine;

public class ManagerDecisionPanel : BasePanel
{
    public GameObject noClick;
    public UILabel title;
    public UILabel message;
    public UILabel executeMessage;

	public static ManagerDecisionPanel Create()
	{
		return PanelHelper.Create<ManagerDecisionPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

    public new ClickListener CreateClicklistener()
    {
        ClickListener clickListener = new ClickListener();
        clickListener.Attach(noClick);
        return clickListener;
    }

    public void Init(InterventionConfig.InterventionRule interventionRule)
    {
        title.text = StringTable.GetExpandedString("intervention.title");
        message.text = interventionRule.message.ToUpper();
        executeMessage.text = StringTable.GetExpandedString("intervention.click");
    }
}
