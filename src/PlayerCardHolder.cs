/*
 * Renders one player card. Init fills name, rank, type colours, portrait, position, handedness, an
 * optional streak badge and three attributes from a PlayerBase, or shows a blank card for null.
 * Select does nothing while IsSelected is true, until Init or Deselect clears it. Both selection
 * paths play tween groups on the shared UIPlayTween and rescale through ScaleCard.
 * CreateFromPrefab instantiates a card under a parent. InitWithSkills adds a tradeable-asset badge
 * whose button toggles a tooltip through a looping click coroutine.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class PlayerCardHolder : MonoBehaviour
{
    public enum Scale
    {
        Null = 0,
        Default = 1,
        Small = 2,
        Medium = 3,
        Large = 4,
        Custom = 5,
        Smaller = 6,
    }

    public enum SelectionType
    {
        None = 0,
        Removeable = 1,
        Highlight = 2,
    }
    [Header("Skills Buff With Tooltip")]
    public  SkillBuffWithTooltip tradeableAsset;

    public GameObject playerCardSection;
    public GameObject blankCardSection;
    public GameObject packOpenSection;

    public GameObject unknownPlayer;
    public GameObject unknownPlayerMLB;
    public UISprite unknownPlayerProfile;
    public UISprite unknownPlayerTintFrame;
    public UISprite unknownPlayerMLBTintFrame;
    public UISprite unknownPlayerGlow;
    public UISprite tierBgSprite;
    public PlayerCardTexture playerCardTexture;
    public GameObject mlbLogo;
    public GameObject upgradeWarning;

    [Header("Attributes")]
    public Attribute attribute1;
    public Attribute attribute2;
    public Attribute attribute3;

    [Header("PlayerInfo")]
    public PlayerPositionIndicator positionIndicator;
    public UILabel cardName;
    public UILabel handednessLabel;
    public UISprite rankSprite;
    public UISprite tintFrame;
    public UISprite tintFrameRank;
    public UISprite tintBG;
    public UIButton releaseButton;

    [Header("Streak")]
    public GameObject streakIndicator;
    public UISprite hotStreakSprite;
    public UISprite coldStreakSprite;

    /// <summary>
    /// When set, selecting and deselecting also play the alpha-in and alpha-out tween groups.
    /// </summary>
    public bool alphaSelection;

    public PlayerBase Player
    {
        get;
        private set;
    }

    public bool IsSelected
    {
        get;
        private set;
    }

    [Header("Visibility Toogles")]
    public VisibilityTweener tradeableAssetTweener;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int selectTweenGroup;
    public int deselectTweenGroup;

    [HideInInspector]
    public bool showStreakIndicator = false;

    public float CardScaleDefault = 1f;
    public float CardScaleSmaller = 0.6f;
    public float CardScaleSmall = 0.8f;
    public float CardScaleMedium = 0.85f;
    public float CardScaleLarge = 1.15f;

    /// <summary>
    /// Tween group ids written into playTween.tweenGroup before each Play call.
    /// </summary>
    public int alphaOutTweenGroup   = 6;
    public int alphaInTweenGroup    = 5;
    public int leagueRewardsTweenGroup = 81;
    public int flareTweenGroup = 604;

    /// <summary>
    /// A null player hides the card section and shows the blank section, skipping all
    /// player-specific fields.
    /// </summary>
    public void Init(PlayerBase playerResult, Scale cardScale = Scale.Default, SelectionType selectionType = SelectionType.None)
    {
        Player = playerResult;
        playerCardSection.SetActive(!(playerResult == null));
        blankCardSection.SetActive(playerResult == null);

        if (playerResult != null) {
            cardName.text   = Player.lastName;
            rankSprite.spriteName   = AtlasHelper.PlayerRankToSpriteName(Player.rank);
            var color       = ColorHelper.PlayerTypeToColor(Player.playerType);
            tintFrame.color = tintBG.color = tintFrameRank.color = color;
            playerCardTexture.SetPlayer(playerResult);
            mlbLogo.SetActive(Player.playerType == PlayerType.MLB);
            positionIndicator.Init(Player);

            if (handednessLabel != null) {
                handednessLabel.text = playerResult.Handedness;
            }

            if (showStreakIndicator) {
                PlayerStreakState playerStreak = playerResult.ActiveStreakState;
                streakIndicator.SetActive(playerStreak != PlayerStreakState.None);
                hotStreakSprite.gameObject.SetActive(playerStreak == PlayerStreakState.Hot);
                coldStreakSprite.gameObject.SetActive(playerStreak == PlayerStreakState.Cold);
            }

            attribute1.Init(playerResult.CreateAttribute(0));
            attribute2.Init(playerResult.CreateAttribute(1));
            attribute3.Init(playerResult.CreateAttribute(2));
        }

        // Clears IsSelected before Select, so re-initialising an already selected card still
        // applies the new selection and scale. Because Select's custom value defaults to 1,
        // Scale.Custom passed here gives a scale of (1, 1, 1).
        releaseButton.gameObject.SetActive(false);
        releaseButton.enabled = false;
        IsSelected = false;
        Select(selectionType, cardScale);
    }

    public void InitWithSkills(PlayerBase playerResult, Scale cardScale = Scale.Default, SelectionType selectionType = SelectionType.None) {
        Init(playerResult, cardScale, selectionType);
        SetSkills();
        StartCoroutine(ListenToClick());
    }

    /// <summary>
    /// Shows the release button only for Removeable. Any selection other than None plays the select
    /// tween and marks the card selected.
    /// </summary>
    public void Select(SelectionType selectionType, Scale selectScale = Scale.Null, float customScaleValue = 1f)
    {
        if (IsSelected) {
            return;
        }

        releaseButton.gameObject.SetActive(selectionType == SelectionType.Removeable);
        releaseButton.enabled = selectionType == SelectionType.Removeable;

        if (selectionType != SelectionType.None) {
            PlayTween(selectTweenGroup);
            if (alphaSelection) PlayTween(alphaInTweenGroup); 
        }

        IsSelected = (selectionType != SelectionType.None);
        ScaleCard(selectScale, customScaleValue);
    }

    /// <summary>
    /// Always hides the release button and plays the deselect tweens. With reset true, it also
    /// re-runs Init with null, leaving a blank card at the default scale.
    /// </summary>
    public void Deselect(bool reset = false, Scale deselectScale = Scale.Null, float customScaleValue = 1f)
    {
        releaseButton.gameObject.SetActive(false);
        releaseButton.enabled = false;
        IsSelected = false;
        PlayTween(deselectTweenGroup);
        if (alphaSelection) PlayTween(alphaOutTweenGroup);
        ScaleCard(deselectScale, customScaleValue);

        if (!reset)
            return;

        Player = null;
        Init(null);
    }
    
    /// <summary>
    /// Hides both the player and blank sections so only the pack-opening section shows.
    /// </summary>
    public void SetInitialPackOpeningState() {
        playerCardSection.SetActive(false);
        blankCardSection.SetActive(false);
        packOpenSection.SetActive(true);
    }

    public void ShowUpgradeWarning(bool show)
    {
        upgradeWarning.SetActive(show);
    }

    public void PlayFlare()
    {
        playTween.tweenGroup = flareTweenGroup;
        playTween.Play(true);
    }

    public void DisableCollider()
    {
        var collider = gameObject.GetComponent<BoxCollider2D>();
        if ( collider != null )
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// The tradeable-asset badge is shown only when the player has that skill selected; otherwise
    /// its visibility is left unchanged.
    /// </summary>
    void SetSkills() {
        if (SkillsLogic.HasSkillSelection(Player, BuffEffectType.TradeableAsset)) {
            tradeableAsset.gameObject.SetActive(true);
            tradeableAsset.Init(Player, BuffEffectType.TradeableAsset);
        }
    }

    /// <summary>
    /// Scale.Null leaves the current scale unchanged. Custom uses the supplied value on x and y.
    /// Other values go through ScaleToVec; z is always 1.
    /// </summary>
    void ScaleCard(Scale scale, float customScaleValue = 1f)
    {
        if (scale == Scale.Custom) {
            gameObject.transform.localScale = new Vector3(customScaleValue, customScaleValue, 1f);
        } else if (scale != Scale.Null) {
            gameObject.transform.localScale = ScaleToVec(scale);
        }
    }

    /// <summary>
    /// Replaces the portrait with the unknown-player art tinted by player type. The glow is hidden
    /// when showGlow is false or the player is MLB. Player must already be set by Init.
    /// </summary>
    public void ApplyLeagueChanges(bool showGlow = true)
    {
        handednessLabel.text = string.Empty;
        playerCardTexture.gameObject.SetActive(false);
        unknownPlayer.SetActive(true);
        unknownPlayerMLB.SetActive(Player.playerType == PlayerType.MLB);
        unknownPlayerProfile.gameObject.SetActive(Player.playerType == PlayerType.TORRIFEN);
        tierBgSprite.gameObject.SetActive(false);
        tintFrame.gameObject.SetActive(false);

        var color = ColorHelper.PlayerTypeToColor(Player.playerType);
        unknownPlayerTintFrame.color = unknownPlayerMLBTintFrame.color = color;

        if (!showGlow || Player.playerType == PlayerType.MLB)
        {
            unknownPlayerGlow.gameObject.SetActive(false);
        }

        PlayTween(leagueRewardsTweenGroup);
    }

    /// <summary>
    /// Does nothing when no UIPlayTween is assigned.
    /// </summary>
    void PlayTween(int tweenGroup)
    {
        if (playTween == null) {
            return;
        }

        playTween.tweenGroup = tweenGroup;
        playTween.Play(true);
    }

    Vector3 ScaleToVec(Scale scale)
    {
        switch (scale) {
            case Scale.Smaller:  return new Vector3(CardScaleSmaller, CardScaleSmaller, 1f);
            case Scale.Small:    return new Vector3(CardScaleSmall, CardScaleSmall, 1f);
            case Scale.Medium:   return new Vector3(CardScaleMedium, CardScaleMedium, 1f);
            case Scale.Large:    return new Vector3(CardScaleLarge, CardScaleLarge, 1f);
            // Default and any unlisted scale map to CardScaleDefault.
            default:             return new Vector3(CardScaleDefault, CardScaleDefault, 1f);
        }
    }
    /// <summary>
    /// Returns null if the prefab is null, instantiation fails, or the instance has no
    /// PlayerCardHolder. In the last case the instance is destroyed first. With a parent, the
    /// instance is reset to the parent's origin, unit scale and layer.
    /// </summary>
    public static PlayerCardHolder CreateFromPrefab(GameObject prefab, GameObject parent = null)
    {
        if (prefab == null)
        {
            return null;
        }

        GameObject initializedPrefab = GameObject.Instantiate(prefab) as GameObject;
        if (initializedPrefab == null)
        {
            return null;
        }

        if (parent != null)
        {
            Transform transform = initializedPrefab.transform;
            transform.parent = parent.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            initializedPrefab.layer = parent.layer;
        }

        PlayerCardHolder playerCard = initializedPrefab.GetComponent<PlayerCardHolder>();
        if (playerCard != null)
        {
            return playerCard;
        }

        Destroy(initializedPrefab);
        return null;
    }

    /// <summary>
    /// Waits for a click on the skill button, pops it from the listener, toggles the tooltip, and
    /// repeats for as long as the coroutine runs.
    /// </summary>
    IEnumerator ListenToClick() {
        ClickListener listener = new ClickListener();
        listener.Attach(tradeableAsset.skillButton);

        while (true) {
            yield return StartCoroutine(listener);
            listener.Pop();
            tradeableAsset.Toggle();
        }
    }
}
