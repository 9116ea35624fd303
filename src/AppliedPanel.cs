using UnityEngine;


/// <summary>
/// Panel with a single next button for the caller to listen to.
/// </summary>
public class AppliedPanel : BasePanel
{
    public UIButton nextButton;

    public ClickListener CreateClickListener()
    {
        var click = new ClickListener();
        click.Attach(nextButton);
        return click;
    }
}
