/// <summary>
/// Full-screen backdrop; it uses flexible scaling, unlike the other panels.
/// </summary>
public class BackdropPanel : BasePanel
{
    public static BackdropPanel Create()
    {
        return PanelHelper.Create<BackdropPanel>(UIRoot.Scaling.Flexible);
    }
}
