/*
 * Fills a small player entry: name, card texture, rank badge and three attribute bars. Depending
 * on the PlayerInfoEntryState, it also shows either a live streak section or an upgrade-readiness
 * panel. Position handling follows the same batter/pitcher split as the diamond display, but it
 * also drives a PlayerPositionIndicator and treats the backup position as in position. Here the
 * out-of-position recolour is applied unconditionally. Once Init has stored the player and state,
 * Update re-reads the player's streak every frame, so the streak visuals follow changes without
 * another Init call.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerSelectEntrySmall : MonoBehaviour
{
    public PlayerResult Player { get; private set; }

    public GameObject streakSection;
    public GameObject positionParent;
    public GameObject attributesParent;
    public GameObject mlbPlayerSection;

    #region Attributes
    [Header("Attributes")]
    public ProgressAttribute attribute1;
    public ProgressAttribute attribute2;
    public ProgressAttribute attribute3;
    #endregion
    #region Streaks
    [Header("Streaks")]
    public UILabel streakValue;
    public UISprite streakSprite;
    public UISprite inGameStreakHot;
    public UISprite inGameStreakCold;
    #endregion
    #region Upgrade Readiness
    [Header("Upgrade Readiness")]
    public UpgradeReadiness readiness;
    public CombineLogic.UpgradeReadyLevel UpgradeReadiness 
    { 
        get { return readiness.upgradeReadinessLevel; } 
    }
    #endregion
    #region Misc
    [Header("Misc")]
    public UILabel playerName;
    public UISprite rankSprite;
    public PlayerCardTexture playerCardTexture;
    public UIButton playerInfoButton;
    #endregion
    #region Position Info
    [Header("Position Info")]
    public PlayerPositionIndicator playerPosition;
    public UILabel position;
    public UISprite diamond;

    public UISprite firstBase;
    public UISprite secondBase;
    public UISprite thirdBase;
    public UISprite shortStop;

    public UISprite leftField;
    public UISprite centerField;
    public UISprite rightField;

    public UISprite catcher;
    public UISprite pitcher;
    #endregion
    #region Tweens
    [Header("Tweens")]
    public UIPlayTween playTween;
    #endregion
    /// <summary>
    /// Selects the streak display in Update. True shows only the hot/cold icons, while false shows
    /// the streak section with its sprite, colour and time left.
    /// </summary>
    public bool isInGame;

    /// <summary>
    /// Set by Init. Update does nothing until it is Streak.
    /// </summary>
    PlayerInfoEntryState playerInfoState;

    public void Init(PlayerResult p
        , PlayerInfoEntryState state
        , LineupResult lineupToUse = null)
    {
        Player = p;
        playerName.text = p.lastName;
        playerInfoState = state;
        if (p.playerType == PlayerType.MLB)
        {
            mlbPlayerSection.SetActive(true);
            // MLB players get their own tween group, played forward on each Init.
            playTween.tweenGroup = mlbTweenGroup;
            playTween.Play(true);
        }

        if (streakSection != null)
            streakSection.SetActive(state == PlayerInfoEntryState.Streak);
        if(readiness != null && readiness.readinessParent != null)
            readiness.readinessParent.SetActive( state == PlayerInfoEntryState.UpgradeReadiness );
        if( state == PlayerInfoEntryState.UpgradeReadiness )
            InitReadiness();

        playerCardTexture.SetPlayer(p);
        rankSprite.spriteName = AtlasHelper.PlayerRankToSpriteName(p.rank, false);

        // One attribute per bar, created from the player data by index 0, 1 and 2.
        attribute1.Init(p.CreateAttribute(0));
        attribute2.Init(p.CreateAttribute(1));
        attribute3.Init(p.CreateAttribute(2));

        if (p.role == PlayerRole.Batter)
        {
            InitBatter(lineupToUse);
        }
        else
        {
            InitPitcher(lineupToUse);
        }
    }

    #region Pitcher
    private void InitBatter(LineupResult lineupToUse)
    {
        if (lineupToUse == null)
        {
            RosterResult roster = ApplicationSession.Instance.activeUser.roster;
            InitPositionInfo(roster.fieldingLineup, roster.bench);
        }
        else
        {
            InitPositionInfo(lineupToUse.fieldingLineup, lineupToUse.bench);
        }
    }

    private void InitPitcher(LineupResult lineupToUse)
    {
        bool onActiveLineup;

        if (lineupToUse == null)
        {
            // Without an explicit lineup, RosterLogic decides whether the pitcher is active.
            onActiveLineup = RosterLogic.PitcherIsInActiveLineup(Player);
        }
        else
        {
            // With an explicit lineup, a pitcher is active if its id appears in the batting lineup
            // or the relievers.
            onActiveLineup = lineupToUse.battingLineup.Contains(Player.id)
                || lineupToUse.relievers.Contains(Player.id);
        }
        // Only a position if the player is in the lineup
        position.text = onActiveLineup
            ? EnumConverter.PlayerPositionToString(Player.primaryPosition, Player.specialization)
            : "IA";

        // Active pitchers reveal the pitcher sprite and set the indicator from the player.
        // Inactive ones dim the pitcher sprite, diamond and label, and mark the indicator
        // inactive.
        if (onActiveLineup)
        {
            pitcher.gameObject.SetActive(true);
            playerPosition.Init(Player);
        }
        else
        {
            TintInactive(pitcher);
            playerPosition.SetInActiveInLineup();
        }
    }
    #endregion

    #region Position Info
    private void InitPositionInfo(
        System.Collections.Generic.List<long> fieldingLineup
        , System.Collections.Generic.List<long> bench)
    {
        bool isInBench = bench.Contains(Player.id);
        // A benched player counts as active but is assigned Bench rather than a field position.
        bool onActiveLineup = isInBench || fieldingLineup.Contains(Player.id);
        PlayerPosition assignedPosition;

        if (isInBench)
        {
            assignedPosition = PlayerPosition.Bench;
        }
        else if (onActiveLineup)
        {
            // The id's index in the ordered fielding lineup is turned into a position by
            // LineupLogic.
            int index = fieldingLineup.IndexOf(Player.id);
            assignedPosition = LineupLogic.LineupIndexToPosition(index);
        }
        else
        {
            assignedPosition = PlayerPosition.None;
        }

        SetPositionInfo(onActiveLineup, assignedPosition);
    }

    private void SetPositionInfo(bool onActiveLineup, PlayerPosition assignedPosition)
    {
        // Only a position if the player is in the lineup
        position.text = onActiveLineup 
            ? EnumConverter.PlayerPositionToString(assignedPosition, Player.specialization) 
            : "IA";
        // The indicator is initialised from the Player itself, not from the assigned position.
        if (onActiveLineup)
        {
            playerPosition.Init(Player);
        }
        else
        {
            playerPosition.SetInActiveInLineup();
        }

        // Bench and None have no sprite, so null comes back and only the diamond and label get
        // tinted.
        UISprite positionSprite = PositionSprite(assignedPosition);

        if (positionSprite != null)
        {
            positionSprite.gameObject.SetActive(true);
        }

        // Color out of position
        if (!onActiveLineup)
        {
            TintInactive(positionSprite);
        }
        else if (assignedPosition != Player.primaryPosition
                && assignedPosition != Player.backupPosition
                && assignedPosition != PlayerPosition.Bench)
        {
            // Recoloured only when the assigned field position matches neither the primary nor the
            // backup position, and bench never counts as out of position. There is no flag here to
            // switch this off.
            TintOutOfPosition(positionSprite);
        }
    }

    private void TintOutOfPosition(UISprite positionSprite)
    {
        if (positionSprite != null)
        {
            // Each target keeps its current alpha, and only the RGB comes from the tint fields.
            positionTint.a = positionSprite.color.a;
            positionSprite.color = positionTint;
        }
        diamondTint.a = diamond.color.a;
        diamond.color = diamondTint;
        
        assignedPositionTint.a = position.color.a;
        position.color = assignedPositionTint;
    }

    private void TintInactive(UISprite positionSprite)
    {
        // Set positions to "Inactive"
        float alpha = inactiveAlphaTint / 255f;

        if (positionSprite != null)
        {
            // Copying the sprite's colour means only its alpha drops, and the stored tint colour
            // is replaced. With inactiveAlphaTint at 70, the alpha becomes 70/255 ≈ 0.27.
            positionTint = positionSprite.color;
            positionTint.a = alpha;
            positionSprite.color = positionTint;
        }
        
        diamondTint = diamond.color;
        diamondTint.a = alpha;
        diamond.color = diamondTint;
        
        assignedPositionTint = position.color;
        assignedPositionTint.a = alpha;
        position.color = assignedPositionTint;
    }


    private UISprite PositionSprite(PlayerPosition position)
    {
        // Bench, None and unlisted positions fall to the default case and yield null.
        switch (position)
        {
            case PlayerPosition.Catcher:
                {
                    return catcher;
                }
            case PlayerPosition.FirstBase:
                {
                    return firstBase;
                }
            case PlayerPosition.SecondBase:
                {
                    return secondBase;
                }
            case PlayerPosition.ThirdBase:
                {
                    return thirdBase;
                }
            case PlayerPosition.ShortStop:
                {
                    return shortStop;
                }
            case PlayerPosition.LeftField:
                {
                    return leftField;
                }
            case PlayerPosition.CenterField:
                {
                    return centerField;
                }
            case PlayerPosition.RightField:
                {
                    return rightField;
                }
            case PlayerPosition.Pitcher:
                {
                    return pitcher;
                }
            default:
                {
                    return null;
                }
        }
    }
    #endregion

    #region UpgradeReadiness
    private void InitReadiness()
    {
        // Called from Init only in the UpgradeReadiness state, after Player has been set.
        readiness.Init(Player);
    }
    #endregion
    #region Player Out Of Position Tweaks
    [Header("Player out of position tweaks")]
    public Color positionTint = new Color(1, 0.31764707f, 0);
    public Color diamondTint = new Color(1, 0, 0);
    public Color assignedPositionTint = new Color(1, 0, 0);
    public float inactiveAlphaTint = 70f;
    #endregion
    #region Tween Groups
    /// <summary>
    /// Tween group that Init plays for MLB players.
    /// </summary>
    public int mlbTweenGroup = 2;
    #endregion

    void Update()
    {
        // Runs every frame, but only the Streak state does any work.
        if (playerInfoState == PlayerInfoEntryState.Streak)
        {
            PlayerBase.Streak streak = Player.PlayerStreak;
            bool streakActive = Player.IsStreakActive;
            // The streak section shows only for an active streak outside a game.
            streakSection.SetActive(streakActive && !isInGame);
            
            // In a game, the hot or cold icon reflects the player's current streak. Outside a game
            // both icons are hidden.
            if (inGameStreakCold != null)
                inGameStreakCold.gameObject.SetActive(Player.IsColdStreak && isInGame);
            if (inGameStreakHot != null)
                inGameStreakHot.gameObject.SetActive(Player.IsHotStreak && isInGame);
            
            // The streak sprite, colour and remaining-time text are refreshed only while the
            // section is visible.
            if (streakActive && !isInGame)
            {
                streakSprite.spriteName = streak.spriteName;
                streakValue.color = streak.streakColor;
                streakValue.text = streak.timeLeft;
            }
        }
    }

}
