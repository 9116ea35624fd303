/*
 * Renders one row of a league group's standings table, either a real member or an empty slot. For
 * a member, the shared data (points, position change and logo) is filled first. Then exactly one
 * of four layouts is switched on: the current user's, or the promotion, demotion or unchanged zone
 * chosen by the PromotionState passed in. An empty slot hides the member-only elements and shows
 * SLOT PENDING in its zone's layout. The first-place marker is added on top of whichever layout is
 * chosen.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Baseball.DAO.League;

public class LeagueStandingsEntry : MonoBehaviour
{
    public enum PromotionState
    {
        None,
        Promotion,
        Demotion
    }

    [Header("Shared")]
    public UILabel pointsLabel;
    public UILabel upDeltaLabel;
    public UILabel downDeltaLabel;
    public TeamLogoTexture logoTexture;
    public GameObject teamInfo;
    public GameObject nonEmptyElements;

    [Header("Current User")]
    public GameObject currentUserObject;
    public UILabel currentNameLabel;
    public UILabel currentPositionLabel;
    public GameObject glowSurroundParent;
    /// <summary>
    /// Colours used by TintCurrentUserSprites for each zone; their alpha is ignored.
    /// </summary>
    public Color promotionTint;
    public Color demotionTint;
    public Color unchangedTint;
    
    [Header("Promotion")]
    public GameObject promotionObject;
    public UILabel promotionNameLabel;
    public UILabel promotionEmptySlotLabel;
    public UILabel promotionPositionLabel;

    [Header("Demotion")]
    public GameObject demotionObject;
    public UILabel demotionNameLabel;
    public UILabel demotionEmptySlotLabel;
    public UILabel demotionPositionLabel;

    [Header("Unchanged")]
    public GameObject unchangedObject;
    public UILabel unchangedNameLabel;
    public UILabel unchangedEmptySlotLabel;
    public UILabel unchangedPositionLabel;

    [Header("Top User")]
    public GameObject topUserObject;
    
    /// <summary>
    /// Keeps the row's member so it can be read back after Init. It is hidden from the inspector
    /// because it is set at runtime.
    /// </summary>
    [HideInInspector]
    public LeagueGroupMember leagueGroupMember;

    public void Init(LeagueGroupMember member, PromotionState promotion)
    {
        leagueGroupMember = member;

        SetSharedData(member);
        SetContextualData(member, promotion);
    }

    /// <summary>
    /// Used for a position that has no member yet; the zone decides which layout shows the pending
    /// text.
    /// </summary>
    public void InitEmpty(int position, PromotionState promotion)
    {
        nonEmptyElements.SetActive(false);

        if (promotion == PromotionState.Promotion)
        {
            SetPromotionEmpty(position);
        }
        else if (promotion == PromotionState.Demotion)
        {
            SetDemotionEmpty(position);
        }
        else
        {
            SetUnchangedEmpty(position);
        }
    }

    private void SetSharedData(LeagueGroupMember member)
    {
        pointsLabel.text = member.points.ToString();

        // Only Up and Down show a delta, and the label's parent object is activated along with it.
        // Any other direction activates neither.
        if (member.positionDeltaDirection == PositionDeltaDirection.Up)
        {
            upDeltaLabel.transform.parent.gameObject.SetActive(true);
            upDeltaLabel.text = member.positionDelta.ToString();
        }
        else if (member.positionDeltaDirection == PositionDeltaDirection.Down)
        {
            downDeltaLabel.transform.parent.gameObject.SetActive(true);
            downDeltaLabel.text = member.positionDelta.ToString();
        }

        logoTexture.sku = member.logoSku;
    }

    private void SetContextualData(LeagueGroupMember member, PromotionState promotion)
    {
        if (member.position == 1)
        {
            SetTopUser(member);
        }

        // The current user is found by team id and always gets its own layout, whatever the zone;
        // the zone then shows only through its tint.
        if (member.teamId == ApplicationSession.Instance.activeUser.team.id)
        {
            SetCurrentUser(member, promotion);
        }
        else if (promotion == PromotionState.Promotion)
        {
            SetPromotion(member);
        }
        else if (promotion == PromotionState.Demotion)
        {
            SetDemotion(member);
        }
        else
        {
            SetUnchanged(member);
        }
    }

    private void SetCurrentUser(LeagueGroupMember member, PromotionState promotion)
    {
        currentUserObject.SetActive(true);

        currentNameLabel.text = member.name;
        currentPositionLabel.text = member.position.ToString();

        TintCurrentUserSprites(promotion);
    }

    /// <summary>
    /// Each glow sprite, inactive ones included, takes the zone's RGB but keeps its own alpha. For
    /// example, a sprite at alpha 0.5 tinted with the promotion colour stays at 0.5.
    /// </summary>
    private void TintCurrentUserSprites(PromotionState promotion)
    {
        Color tintColor = unchangedTint;

        if (promotion == PromotionState.Promotion)
        {
            tintColor = promotionTint;
        }
        else if (promotion == PromotionState.Demotion)
        {
            tintColor = demotionTint;
        }

        List<UISprite> sprites = glowSurroundParent.GetComponentsInChildren<UISprite>(includeInactive: true).ToList();

        foreach (UISprite sprite in sprites)
        {
            Color spriteColor = new Color(tintColor.r, tintColor.g, tintColor.b, sprite.color.a);
            sprite.color = spriteColor;
        }
    }

    private void SetPromotion(LeagueGroupMember member)
    {
        promotionObject.SetActive(true);

        promotionNameLabel.text = member.name;
        promotionPositionLabel.text = member.position.ToString();
    }

    /// <summary>
    /// Empty slots still show their position number next to the pending text.
    /// </summary>
    private void SetPromotionEmpty(int position)
    {
        promotionObject.SetActive(true);

        promotionEmptySlotLabel.text = "SLOT PENDING";
        promotionPositionLabel.text = position.ToString();
    }

    private void SetDemotion(LeagueGroupMember member)
    {
        demotionObject.SetActive(true);

        demotionNameLabel.text = member.name;
        demotionPositionLabel.text = member.position.ToString();
    }

    private void SetDemotionEmpty(int position)
    {
        demotionObject.SetActive(true);

        demotionEmptySlotLabel.text = "SLOT PENDING";
        demotionPositionLabel.text = position.ToString();
    }

    private void SetUnchanged(LeagueGroupMember member)
    {
        unchangedObject.SetActive(true);

        unchangedNameLabel.text = member.name;
        unchangedPositionLabel.text = member.position.ToString();
    }

    private void SetUnchangedEmpty(int position)
    {
        unchangedObject.SetActive(true);
        unchangedEmptySlotLabel.text = "SLOT PENDING";
        unchangedPositionLabel.text = position.ToString();
    }

    /// <summary>
    /// Shown alongside the layout chosen in SetContextualData, not instead of it.
    /// </summary>
    private void SetTopUser(LeagueGroupMember member)
    {
        topUserObject.SetActive(true);
    }
}
