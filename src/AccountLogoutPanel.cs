/*
 * Account panel that shows one of two sections depending on whether the user's account is bound,
 * and exposes its five buttons through a ClickListener. Create builds it through PanelHelper, and
 * Init then picks the section and fills the email label.
 */
using UnityEngine;

public class AccountLogoutPanel : BasePanel
{
    public GameObject boundSection;
    public GameObject unboundSection;
    public UILabel email;
    public UIButton cancelButton;
    public UIButton deleteButton;
    public UIButton saveButton;
    public UIButton logoutButton;
    public UIButton boundCancelButton;

    public static AccountLogoutPanel Create()
    {
        return PanelHelper.Create<AccountLogoutPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClicklistener()
    {
        var click = new ClickListener();
        click.Attach(cancelButton);
        click.Attach(deleteButton);
        click.Attach(saveButton);
        click.Attach(logoutButton);
        click.Attach(boundCancelButton);

        return click;
    }

    public void Init()
    {
        var isBound = UserLogic.IsAccountBound;
        // The label is cleared when the account is unbound, so no earlier text stays in it.
        email.text = isBound ? ApplicationSession.Instance.activeUser.email : string.Empty;
        boundSection.SetActive(isBound);
        unboundSection.SetActive(!isBound);
    }
}
