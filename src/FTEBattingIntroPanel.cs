/// <summary>
/// Creates the batting intro panel through the shared panel helper.
/// </summary>
public class FTEBattingIntroPanel : BasePanel
{
	public static FTEBattingIntroPanel Create()
	{
		return PanelHelper.Create<FTEBattingIntroPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}
}
