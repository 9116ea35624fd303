/*
 * Runs the confirm modal that promotes or demotes a team's clubhouse role. Whether it is a
 * promotion comes from IsPromotion: a team whose role is Member gets promoted, and any other role,
 * or no role at all, gets demoted. Init uses that choice to show only one of the promote and
 * demote buttons and to fill the header and message from localized format strings, then plays the
 * "on" tween. ClosePanel plays the "off" tween group and yields until it finishes.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO.Results;

public class ClubhousePromotionPanel : BasePanel 
{
    [Header("Buttons")]
    public UIButton closeButton;
    public UIButton cancelButton;
    public UIButton promoteButton;
    public UIButton demoteButton;

    [Header("Labels")]
    public UILabel promotionHeader;
    public UILabel promotionMessage;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int modalOnTweenGroup = 1;
    public int modalOffTweenGroup = 2;

    public static ClubhousePromotionPanel Create()
    {
        return PanelHelper.Create<ClubhousePromotionPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach (closeButton);
        listener.Attach (cancelButton);
        listener.Attach (promoteButton);
        listener.Attach (demoteButton);

        return listener;
    }

    public void Init(TeamInfoResult teamInfo)
    {
        SetPromotionType(teamInfo);
        SetMessages (teamInfo);

        playTween.tweenGroup = modalOnTweenGroup;
        playTween.Play (true);
    }

    public IEnumerator ClosePanel()
    {
        yield return StartCoroutine (PlayTweenHelper.PlayTweenAndWaitForFinish (playTween, modalOffTweenGroup, AnimationOrTween.Direction.Forward));
    }

    private void SetPromotionType(TeamInfoResult teamInfo)
    {
        bool isPromotion = IsPromotion(teamInfo);
        // Exactly one of the two action buttons is visible, so a single panel layout works for
        // both directions.
        promoteButton.gameObject.SetActive (isPromotion == true);
        demoteButton.gameObject.SetActive (isPromotion == false);
    }

    private void SetMessages(TeamInfoResult teamInfo)
    {
        // Header arguments, in order: the localized promote or demote verb, the team name, and the
        // singular role.
        promotionHeader.text = string.Format(StringTable.GetExpandedString( "clubhouse.promoteOrDemote" ),
                                             PromoteOrDemoteString(teamInfo),
                                             teamInfo.team.name,
                                             MemberTypeString(teamInfo, false));
        // Message arguments: the plural role and the localized can-admin or cannot-admin text.
        promotionMessage.text = string.Format(StringTable.GetExpandedString(  "clubhouse.promoteDemoteMessage" ),
                                              MemberTypeString(teamInfo, true),
                                              CanOrCannotAdminString(teamInfo));
    }

    private string PromoteOrDemoteString(TeamInfoResult teamInfo)
    {
        return IsPromotion(teamInfo) ? StringTable.GetExpandedString("clubhouse.promote") : StringTable.GetExpandedString("clubhouse.demote");
    }

    private string CanOrCannotAdminString(TeamInfoResult teamInfo)
    {
        return IsPromotion(teamInfo) ?  StringTable.GetExpandedString("clubhouse.canAdmin") : StringTable.GetExpandedString("clubhouse.cannotAdmin");
    }

    private string MemberTypeString(TeamInfoResult teamInfo, bool usePlural)
    {
        // Names the role the team would end up with: Officer for a promotion, Member for a
        // demotion.
        string roleString = IsPromotion(teamInfo) ? ClubhouseMemberRole.Officer.ToString() : ClubhouseMemberRole.Member.ToString();
        // Plural adds a literal "s", so a promotion yields "Officers" in the message and "Officer"
        // in the header.
        return string.Format("{0}{1}", roleString, usePlural ? "s" : string.Empty);
    }

    private bool IsPromotion(TeamInfoResult teamInfo)
    {
        ClubhouseMemberRole? role = teamInfo.team.clubhouseRole;
        // A null role gives the default enum value from GetValueOrDefault, so the HasValue check
        // is what keeps a missing role from being read as Member; null therefore means demote.
        return role.GetValueOrDefault() == ClubhouseMemberRole.Member && role.HasValue;
    }
}
