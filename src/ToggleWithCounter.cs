/*
 * Shows one ability as a toggle tile with a count badge, in four variants: highlighted or
 * unselected, each with or without points. Init sets the sprites for the ability and stores the
 * count of non-selected abilities from SkillsLogic. It then tints the optional background and
 * picks the starting state by comparing against the selected ability. Switch is called with the
 * tapped collider: the tile whose own collider matches highlights and every other tile clears.
 * Sending the same call to every tile therefore gives radio-group behavior.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ToggleWithCounter : MonoBehaviour
{
    [Header("Sections")]
    public GameObject highlightPoints;
    public GameObject highlightNoPoints;
    public GameObject unselectedPoints;
    public GameObject unselectedNoPoints;

    [Header("Sprites")]
    public UISprite highlightedPointSprite;
    public UISprite highlightedNoPointSprite;
    public UISprite unselectedPointSprite;
    public UISprite unselectedNoPointSprite;

    [Header("Background (Optional)")]
    public UISprite backgroundTint;
    public TweenAlpha backgroundAlphaTween;
    
    [Header("Labels")]
    public UILabel countHighlightLabel;
    public UILabel countUnselectedLabel;

    [Header("Toggle")]
    public GameObject toggleCollider;

    /// <summary>
    /// Decides which variant, Points or NoPoints, is shown; any value above zero counts as having
    /// points.
    /// </summary>
    private int count;

    public void Init(Baseball.DAO.Results.PlayerBase player, PlayerAbilityId selectedAbilityId, PlayerAbilityId abilityId)
    {
        SetSprites(abilityId);
        count = SkillsLogic.CountOfNonSelectedAbilitiesForAttribute(player, abilityId);
        SetCountLabels();
        // The tint is optional, but when it is set, backgroundAlphaTween must also be assigned,
        // because the show and hide methods use it without a check.
        if (backgroundTint) { backgroundTint.color = GameColors.Instance.GetColorForBuffType(abilityId); }

        if (selectedAbilityId == abilityId)
        {
            Highlight();
        }
        else
        {
            RemoveHighlight();
        }
    }

    public void Switch(GameObject collider)
    {
        if (toggleCollider == collider)
        {
            Highlight();            
        }
        else
        {
            RemoveHighlight();
        }
    }

    /// <summary>
    /// Both variants of each state share one sprite name, so only the highlighted and unselected
    /// art differ.
    /// </summary>
    private void SetSprites(PlayerAbilityId abilityId)
    {
        var highlightedSpriteName = AtlasHelper.GetAttributeHighlightSpriteName(abilityId);
        var unselectedSpriteName = AtlasHelper.GetAttributeSpriteName(abilityId);

        highlightedPointSprite.spriteName = highlightedSpriteName;
        highlightedNoPointSprite.spriteName = highlightedSpriteName;
        unselectedPointSprite.spriteName = unselectedSpriteName;
        unselectedNoPointSprite.spriteName = unselectedSpriteName;
    }
    
    private void SetCountLabels()
    {
        countHighlightLabel.text = count.ToString();
        countUnselectedLabel.text = count.ToString();
    }

    /// <summary>
    /// Highlight and RemoveHighlight each switch off the other state's pair, so exactly one of the
    /// four sections is active afterwards.
    /// </summary>
    private void Highlight()
    {
        SetPointsHighlight();
        HideUnselected();
        ShowBackgroundHighlight();
    }

    private void RemoveHighlight()
    {
        SetUnselected();
        RemovePointsHighlight();
        HideBackgroundHighlight();
    }

    private void ShowBackgroundHighlight()
    {
        if (backgroundTint != null)
        {
            backgroundTint.gameObject.SetActive(true);
            backgroundAlphaTween.PlayForward();
        }
        
    }

    private void HideBackgroundHighlight()
    {
        if (backgroundTint != null)
        {
            backgroundTint.gameObject.SetActive(false);
            backgroundAlphaTween.PlayReverse();
        }
    }

    private void RemovePointsHighlight()
    {
        highlightPoints.SetActive(false);
        highlightNoPoints.SetActive(false);
    }

    private void HideUnselected()
    {
        unselectedPoints.SetActive(false);
        unselectedNoPoints.SetActive(false);
    }

    private void SetPointsHighlight()
    {
        var hasPoints = count > 0;
        highlightPoints.SetActive(hasPoints);
        highlightNoPoints.SetActive(!hasPoints);
    }

    private void SetUnselected()
    {
        var hasPoints = count > 0;
        unselectedPoints.SetActive(hasPoints);
        unselectedNoPoints.SetActive(!hasPoints);
    }
}
