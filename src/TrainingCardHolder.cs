/*
 * Displays one training card and runs its selection and removal animations. Init or InitBasicCard
 * stores the card, then sets the attribute visuals: a batter or pitcher combo sprite for the two
 * all-attribute cards, otherwise an attribute icon and background color. After that come the tier
 * icon and the tier-based outline and overlay. Select, Deselect and ToggleSelected track
 * IsSelected and play the selection tweens. FadeOutAndDestroy and CancelAndDestroy play a tween
 * and destroy the object from its finished callback.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class TrainingCardHolder : MonoBehaviour
{
    public UILabel cardName;
    public UILabel comboLabel;
    public UISprite icon;
    public UISprite iconShadow;
    public UISprite selectedCardOverlay;
    public UIButton releaseButton;

    public Color bronzeOutline;
    public Color silverOutline;
    public Color goldOutline;

    public UIPlayTween selectionToggleTween;
    public UITweener selectionScaleTween;
    public UIPlayTween dimToggleTween;
    public UIPlayTween transitionToggleTween;
    public UIPlayTween playTween;

    /// <summary>
    /// The tween group that CancelAndDestroy plays on the shared playTween before the card is
    /// destroyed.
    /// </summary>
    public int cancelCardTweenGroup;

    public GameObject cardVanishParticles;
    public GameObject glamourParticles;

    [Header("Card Types")]
    public UISprite cardBronze;
    public UISprite cardBronzePremium;
    public UISprite cardSilver;
    public UISprite cardSilverPremium;
    public UISprite cardGold;
    public UISprite cardGoldPremium;

    [Header("Combo")]
    public GameObject comboObject;
    public UISprite batterComboSprite;
    public UISprite pitcherComboSprite;

    [Header("Single Attribute")]
    public GameObject singleObject;
    public UISprite skillType;
    public UISprite cardBGSprite;

    public bool IsSelected { get; private set; }
    public TrainingCardResult Card { get; private set; }

    /// <summary>
    /// Values above 9 show bare, while smaller ones get a plus sign: 5 shows "+5" and 12 shows
    /// "12". IsSelected is cleared before the optional Select, so a reused holder starts out
    /// deselected.
    /// </summary>
    public void Init(TrainingCardResult cardResult, bool selected = false)
    {
        Card = cardResult;

        releaseButton.gameObject.SetActive(false);
        if (Card.value > 9)
        {
            cardName.text = Card.value.ToString();
        }
        else
        {
            cardName.text = "+" + Card.value.ToString();
        }

        IsSelected = false;

        SetComboVisuals();
        SetCardTierVisual();
        ApplyTierSpecificEffect(Card.tier);

        if (selected) { Select(); }
    }

    /// <summary>
    /// A stripped-down layout with no value label. Unlike Init, it leaves IsSelected and the
    /// release button untouched.
    /// </summary>
    public void InitBasicCard(TrainingCardResult cardResult)
    {
        Card = cardResult;

        cardName.gameObject.SetActive(false);
        SetSimpleComboVisuals();
        SetCardTierVisual();
        ApplyTierSpecificEffect(Card.tier);
    }

    public void DisableGlamourParticles()
    {
        if (glamourParticles != null)
        {
            glamourParticles.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same attribute split as SetComboVisuals but never touches singleObject, so its
    /// active state stays as it was.
    /// </summary>
    private void SetSimpleComboVisuals()
    {
        if (Card.attribute == TrainingCardAttribute.BattingAll)
        {
            comboObject.SetActive(true);
            batterComboSprite.gameObject.SetActive(true);
        }
        else if (Card.attribute == TrainingCardAttribute.PitchingAll)
        {
            comboObject.SetActive(true);
            pitcherComboSprite.gameObject.SetActive(true);
        }
        else
        {
            comboObject.SetActive(false);
            skillType.spriteName = AtlasHelper.AttributeTypeToSpriteName(Card.attribute);
            cardBGSprite.color = ColorHelper.GetAttributeColor(Card.attribute);
        }
    }

    /// <summary>
    /// BattingAll and PitchingAll are the combo cards; any other attribute gets its own icon and
    /// background color.
    /// </summary>
    private void SetComboVisuals()
    {
        if (Card.attribute == TrainingCardAttribute.BattingAll)
        {
            comboObject.SetActive(true);
            batterComboSprite.gameObject.SetActive(true);
            singleObject.SetActive(false);
        }
        else if (Card.attribute == TrainingCardAttribute.PitchingAll)
        {
            comboObject.SetActive(true);
            pitcherComboSprite.gameObject.SetActive(true);
            singleObject.SetActive(false);
        }
        else
        {
            comboObject.SetActive(false);
            singleObject.SetActive(true);
            skillType.spriteName = AtlasHelper.AttributeTypeToSpriteName(Card.attribute);
            cardBGSprite.color = ColorHelper.GetAttributeColor(Card.attribute);
        }
    }

    private void SetCardTierVisual()
    {
        var spriteName = AtlasHelper.TrainingCardTierToSpriteName(Card.tier);
        // The icon and its shadow share the tier sprite, so the shadow matches the card shape.
        icon.spriteName = iconShadow.spriteName = spriteName;
    }

    /// <summary>
    /// Outline color follows the tier band: 1–4 bronze, 5–8 silver, 9–14 gold. For the overlay, the
    /// first two tiers of each band (1, 2, 5, 6, 9, 10) use type 1 and the rest use type 2. Tiers
    /// outside these cases keep the previous outline and overlay.
    /// </summary>
    private void ApplyTierSpecificEffect(TrainingCardTier tier)
    {
        switch (tier)
        {
            case TrainingCardTier.Tier1:
            case TrainingCardTier.Tier2:
            case TrainingCardTier.Tier3:
            case TrainingCardTier.Tier4:
                cardName.effectColor = bronzeOutline;
                break;
            case TrainingCardTier.Tier5:
            case TrainingCardTier.Tier6:
            case TrainingCardTier.Tier7:
            case TrainingCardTier.Tier8:
                cardName.effectColor = silverOutline;
                break;
            case TrainingCardTier.Tier9:
            case TrainingCardTier.Tier10:
            case TrainingCardTier.Tier11:
            case TrainingCardTier.Tier12:
            case TrainingCardTier.Tier13:
            case TrainingCardTier.Tier14:
                cardName.effectColor = goldOutline;
                break;
        }

        switch (tier)
        {
            case TrainingCardTier.Tier1:
            case TrainingCardTier.Tier2:
            case TrainingCardTier.Tier5:
            case TrainingCardTier.Tier6:
            case TrainingCardTier.Tier9:
            case TrainingCardTier.Tier10:
                selectedCardOverlay.spriteName = AtlasHelper.cardSelectOverlaySpriteType1;
                break;
            case TrainingCardTier.Tier3:
            case TrainingCardTier.Tier4:
            case TrainingCardTier.Tier7:
            case TrainingCardTier.Tier8:
            case TrainingCardTier.Tier11:
            case TrainingCardTier.Tier12:
            case TrainingCardTier.Tier13:
            case TrainingCardTier.Tier14:
                selectedCardOverlay.spriteName = AtlasHelper.cardSelectOverlaySpriteType2;
                break;
        }
    }

    public void ToggleSelected()
    {
        if (IsSelected)
            Deselect();
        else
            Select();
    }

    /// <summary>
    /// Select and Deselect play the toggle tween with the same call; only the scale tween's
    /// direction differs.
    /// </summary>
    public void Select()
    {
        IsSelected = true;
        selectionToggleTween.Play(true);
        selectionScaleTween.PlayForward();
    }

    /// <summary>
    /// Also hides the release button, which Select never shows.
    /// </summary>
    public void Deselect()
    {
        IsSelected = false;
        releaseButton.gameObject.SetActive(false);
        selectionToggleTween.Play(true);
        selectionScaleTween.PlayReverse();
    }

    /// <summary>
    /// The finished handler is added after Play. It removes itself before destroying the object, so
    /// it cannot fire twice.
    /// </summary>
    public void FadeOutAndDestroy()
    {
        cardVanishParticles.SetActive(true);
        transitionToggleTween.Play(true);
        EventDelegate.Add(transitionToggleTween.onFinished, OnFadeOutTweenComplete);
    }

    public void CancelAndDestroy()
    {
        PlayTween(cancelCardTweenGroup, true);
    }

    void OnFadeOutTweenComplete()
    {
        EventDelegate.Remove(transitionToggleTween.onFinished, OnFadeOutTweenComplete);
        Destroy(gameObject);
    }

    /// <summary>
    /// Changing tweenGroup changes which tweens the shared UIPlayTween drives. With deleteAfterPlay
    /// set, the object is destroyed when those tweens finish.
    /// </summary>
    void PlayTween(int tweenGroup, bool deleteAfterPlay = false)
    {
        playTween.tweenGroup = tweenGroup;
        if (deleteAfterPlay)
        {
            EventDelegate.Add(playTween.onFinished, OnPlayTweenCompleteDelete);
        }
        playTween.Play(true);
    }

    void OnPlayTweenComplete()
    {
        EventDelegate.Remove(playTween.onFinished, OnPlayTweenComplete);
    }

    /// <summary>
    /// Removes itself from onFinished first, then destroys the card.
    /// </summary>
    void OnPlayTweenCompleteDelete()
    {
        EventDelegate.Remove(playTween.onFinished, OnPlayTweenCompleteDelete);
        Destroy(gameObject);
    }
}
