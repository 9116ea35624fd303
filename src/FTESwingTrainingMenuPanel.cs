/*
 * Creates the swing training menu and shows the have-account button only in FTE mode. The click
 * listener attaches both buttons whether or not that button is visible.
 */
using UnityEngine;

public class FTESwingTrainingMenuPanel : BasePanel
{
	public UIButton haveAccountButton;

	public UIButton skipButton;

	public static FTESwingTrainingMenuPanel Create(SwingTrainingMode mode)
	{
		FTESwingTrainingMenuPanel fTESwingTrainingMenuPanel = PanelHelper.Create<FTESwingTrainingMenuPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
		fTESwingTrainingMenuPanel.haveAccountButton.gameObject.SetActive(mode == SwingTrainingMode.FTE);
		return fTESwingTrainingMenuPanel;
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(haveAccountButton);
		clickListener.Attach(skipButton);
		return clickListener;
	}
}
