/// <summary>
/// Creates the completion panel and returns a click listener attached to its bat-again button.
/// </summary>
public class FTECompletePanel : BasePanel
{
	public UIButton batAgainButton;

	public static FTECompletePanel Create()
	{
		return PanelHelper.Create<FTECompletePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(batAgainButton);
		return clickListener;
	}
}
