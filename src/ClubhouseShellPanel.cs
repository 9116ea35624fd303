/*
 * Creates an otherwise empty clubhouse panel through the shared panel helper.
 */
using UnityEngine;

public class ClubhouseShellPanel : BasePanel 
{
    public static ClubhouseShellPanel Create()
    {
        return PanelHelper.Create<ClubhouseShellPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }
}
