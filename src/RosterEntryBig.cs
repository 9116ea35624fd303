/*
 * Shows one player as a roster card that can be dragged between roster containers. Init fills the
 * labels, attributes, border and card texture from a PlayerResult, then applies a DisplayType that
 * decides whether the card can be dragged and whether the position panel shows. The container
 * overload of Init also marks the slot's base on the diamond and tints it when the player is out
 * of position. On release, a surface that holds a RosterDragDropContainer decides the drop through
 * RequestDrop, and ConfirmDrop or CancelDrop completes it. Update refreshes the hot or cold streak
 * badge every frame once Player is set.
 */
using Baseball.DAO.Results;
using System;
using UnityEngine;

public class RosterEntryBig : UIDragDropItem
{
    [Header("Player out of position tweaks")]
    public Color positionTint = new Color(1, 81f / 255f, 0);
    /// <summary>
    /// Tint for the diamond when the player is out of position, with its alpha handled the same way
    /// as positionTint.
    /// </summary>
    public Color diamondTint = new Color(1, 0, 0);
    public Color assignedPositionTint = new Color(1, 0, 0);
    public float inactiveAlphaTint = 70f;

    [Header("Border tint colors")]
    public Color mlbBorderTint = new Color(1, 0, 0, 1);
    public Color nonMlbBorderTint = new Color(1, 1, 1, 1);

    public GameObject positionInfo;
    public GameObject hotStreak;
    public GameObject coldStreak;
    public GameObject dragHighlight;
    public GameObject mlbBitsSection;
    [Header("Attributes")]
    public Attribute attribute1;
    public Attribute attribute2;
    public Attribute attribute3;
    public UISprite normalBorder;
    public UISprite dragObjectBorder;

    [Header("Position Info")]
    public UISprite diamond;
    public UISprite firstBase;
    public UISprite secondBase;
    public UISprite thirdBase;
    public UISprite shortStop;
    public UISprite leftField;
    public UISprite centerField;
    public UISprite rightField;
    public UISprite catcher;
    public UILabel position;
    public TweenColor positionColor;

    [Header("Streaks")]
    public UILabel coldStreakTimer;
    public UILabel hotStreakTimer;

    [Header("PlayerInfo")]
    public PlayerPositionIndicator playerPosition;
    public UILabel playerSkillsPositionLabel;
    public UILabel playerName;
    public UILabel playerNameMLB;
    public UISprite playerRank;

    public UIButton playerInfoButton;
    public PlayerCardTexture playerCardTexture;

    /// <summary>
    /// Fallback drop surface, used in two cases: a drag stopped because another item is already
    /// being dragged, and a release over a surface that has no RosterDragDropContainer.
    /// </summary>
    private GameObject inactiveGrid;

    /// <summary>
    /// These hooks start as empty lambdas, so they can be invoked without null checks.
    /// </summary>
    public Action OnEntryDragStart = () => { };
    public Action OnEntryDragEnd = () => { };
    public Action OnListChange = () => { };

    /// <summary>
    /// Set by Init or RefreshName. Update skips all streak work while this is null.
    /// </summary>
    public PlayerResult Player { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        // Until Init picks a DisplayType, the card starts draggable with the position panel
        // hidden.
        ShowDraggable();
    }

    public void Init(PlayerResult player, DisplayType displayType, GameObject inactiveGrid)
    {
        // This is the inherited UIDragDropItem press-and-hold delay in seconds, and every Init
        // resets it.
        this.pressAndHoldDelay = 0.33f;
        this.inactiveGrid = inactiveGrid;
        this.Player = player;

        playerName.text = player.PlayerName;
        playerNameMLB.text = player.PlayerName;
        playerSkillsPositionLabel.text = EnumConverter.PlayerPositionToString(player.primaryPosition, player.specialization);
        playerRank.spriteName = AtlasHelper.PlayerRankToSpriteName(player.rank, true);
        playerPosition.Init(player);

        // MLB players show their name inside mlbBitsSection and other players use the plain
        // playerName label, so exactly one of the two is visible.
        var isMLB = player.playerType == PlayerType.MLB;

        playerName.gameObject.SetActive(!isMLB);
        mlbBitsSection.SetActive(isMLB);

        // Indices 0, 1 and 2 choose which of the player's attributes each widget shows.
        attribute1.Init(player.CreateAttribute(0));
        attribute2.Init(player.CreateAttribute(1));
        attribute3.Init(player.CreateAttribute(2));
        normalBorder.color = GetPlayerBorderColor(player.playerType);

        playerCardTexture.SetPlayer(player);

        // This runs last, so interactable and the position panel end up matching the requested
        // mode.
        ChangeDisplay(displayType);
    }

    /// <summary>
    /// Init for a card placed in a container slot. After the base Init it marks and tints the
    /// slot's base if the player is out of position, then shows that base marker and the position
    /// name.
    /// </summary>
    public void Init(PlayerResult player, RosterDragDropContainer container, DisplayType displayType)
    {
        Init(player, displayType, inactiveGrid);
        SetPositionMatchColor(container.position);
        SetPositionInfo(container.position);
    }

    public void RefreshName(PlayerResult newPlayer)
    {
        Player = newPlayer;
        playerName.text = newPlayer.PlayerName;
        playerNameMLB.text = newPlayer.PlayerName;
    }

    private Color GetPlayerBorderColor(PlayerType playerType)
    {
        return playerType == PlayerType.MLB ? mlbBorderTint : nonMlbBorderTint;
    }

    /// <summary>
    /// Returns green when the slot is the primary position, yellow when it is the backup position
    /// and red otherwise. Unlike IsOutOfPosition, this counts the backup for any player type.
    /// Example: with primary FirstBase and backup ThirdBase, a ThirdBase slot gives yellow and a
    /// Catcher slot gives red.
    /// </summary>
    public Color GetPositionMatchColor(PlayerPosition slotPosition)
    {
        Color match = Color.red;

        if (slotPosition == Player.primaryPosition)
        {
            match = Color.green;
        }
        else if (slotPosition == Player.backupPosition)
        {
            match = Color.yellow;
        }

        return match;
    }

    public void SetPositionMatchColor(PlayerPosition slotPosition)
    {
        // A bench slot never marks or tints a base.
        if (slotPosition == PlayerPosition.Bench)
        {
            return;
        }

        if (IsOutOfPosition(slotPosition))
        {
            // PositionSprite returns null for positions that have no base sprite on the diamond,
            // and then nothing is shown or tinted.
            var outOfPosition = PositionSprite(slotPosition);
            if (outOfPosition != null)
            {
                outOfPosition.gameObject.SetActive(true);
                TintOutOfPosition(outOfPosition);

            }

        }
    }

    /// <summary>
    /// Only an MLB player with a known backup position may fill that backup without being flagged.
    /// Any other player is flagged in every slot except the primary one. Example: a non-MLB player
    /// with primary Catcher and backup FirstBase returns true for FirstBase.
    /// </summary>
    private bool IsOutOfPosition(PlayerPosition slotPosition)
    {
        if (Player.primaryPosition == slotPosition)
        {
            return false;
        }
        else if (Player.playerType == PlayerType.MLB && Player.backupPosition != PlayerPosition.Unknown)
        {
            return Player.backupPosition != slotPosition;
        }
        else
        {
            return true;
        }
    }

    private void TintOutOfPosition(UISprite positionSprite)
    {
        if (positionSprite != null)
        {
            // Keeping the sprite's alpha means the tint changes only the colour and not how
            // visible the sprite is.
            positionTint.a = positionSprite.color.a;
            positionSprite.color = positionTint;

            positionColor.PlayForward();

        }

        // The diamond is tinted even when positionSprite is null.
        diamondTint.a = diamond.color.a;
        diamond.color = diamondTint;
    }


    private void ShowDraggable()
    {

        this.interactable = true;
        positionInfo.SetActive(false);
    }

    private void ShowUndraggable()
    {

        this.interactable = false;
        positionInfo.SetActive(false);
    }

    private void ShowPositionAndInfo()
    {

        this.interactable = false;
        positionInfo.SetActive(true);
    }



    private void ShowAll()
    {

        positionInfo.SetActive(true);
    }

    /// <summary>
    /// Mapping of modes: All shows the panel and leaves interactable unchanged. PositionAndInfo
    /// shows the panel and blocks dragging. Info hides the panel and blocks dragging. Dragable
    /// hides the panel and allows dragging. Any other value changes nothing.
    /// </summary>
    private void ChangeDisplay(DisplayType displayType)
    {
        switch (displayType)
        {
            case DisplayType.All:
                ShowAll();
                break;
            case DisplayType.PositionAndInfo:
                ShowPositionAndInfo();
                break;
            case DisplayType.Info:
                ShowUndraggable();
                break;
            case DisplayType.Dragable:
                ShowDraggable();
                break;
        }
    }

    private UISprite PositionSprite(PlayerPosition position)
    {
        switch (position)
        {
            case PlayerPosition.Catcher:
                return catcher;
            case PlayerPosition.FirstBase:
                return firstBase;
            case PlayerPosition.SecondBase:
                return secondBase;
            case PlayerPosition.ThirdBase:
                return thirdBase;
            case PlayerPosition.ShortStop:
                return shortStop;
            case PlayerPosition.LeftField:
                return leftField;
            case PlayerPosition.CenterField:
                return centerField;
            case PlayerPosition.RightField:
                return rightField;
            default:
                return null;
        }
    }

    /// <summary>
    /// Reveals the base sprite for the position (Bench and other values reveal none). It then
    /// writes the position name with no specialization and re-initialises playerPosition from
    /// Player.
    /// </summary>
    private void SetPositionInfo(PlayerPosition p)
    {
        switch (p)
        {
            case PlayerPosition.Catcher:
                catcher.gameObject.SetActive(true);
                break;
            case PlayerPosition.FirstBase:
                firstBase.gameObject.SetActive(true);
                break;
            case PlayerPosition.SecondBase:
                secondBase.gameObject.SetActive(true);
                break;
            case PlayerPosition.ThirdBase:
                thirdBase.gameObject.SetActive(true);
                break;
            case PlayerPosition.ShortStop:
                shortStop.gameObject.SetActive(true);
                break;
            case PlayerPosition.LeftField:
                leftField.gameObject.SetActive(true);
                break;
            case PlayerPosition.CenterField:
                centerField.gameObject.SetActive(true);
                break;
            case PlayerPosition.RightField:
                rightField.gameObject.SetActive(true);
                break;
        }

        position.text = EnumConverter.PlayerPositionToString(p, PlayerSpecialization.None);
        playerPosition.Init(Player);
    }

    protected override void OnDragDropStart()
    {
        // Only one entry may be dragged at a time. If another item is already in draggedItems,
        // this drag is stopped at once with inactiveGrid as the release surface, and no highlight
        // or start hook runs.
        if (UIDragDropItem.draggedItems.Count > 0)
        {

            StopDragging(inactiveGrid.gameObject);
            return;
        }

        base.OnDragDropStart();
        // The highlight stays on until OnDragDropEnd turns it off.
        dragHighlight.SetActive(true);
        OnEntryDragStart();
    }

    protected override void OnDragDropEnd()
    {
        base.OnDragDropEnd();
        dragHighlight.SetActive(false);

        // OnEntryDragEnd fires only once the drag list is empty. OnListChange fires when this
        // entry is still in the list after the base end handling.
        if (UIDragDropItem.draggedItems.Count < 1)
        {
            OnEntryDragEnd();
        }

        if (UIDragDropItem.draggedItems.Contains(this))
        {
            OnListChange();
        }
    }

    /// <summary>
    /// A null surface is released at once, and a surface without a RosterDragDropContainer is
    /// released onto inactiveGrid. For a container surface the base release is not called here;
    /// ConfirmDrop or CancelDrop completes it.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface == null)
        {
            base.OnDragDropRelease(null);
            return;
        }

        var container = surface.GetComponent<RosterDragDropContainer>();
        if (container == null)
        {
            base.OnDragDropRelease(inactiveGrid.gameObject);
            return;
        }

        container.RequestDrop(this, surface);
    }

    /// <summary>
    /// Switches to the display mode of the container on surface, then completes the base release
    /// onto surface. The surface must carry a RosterDragDropContainer.
    /// </summary>
    public void ConfirmDrop(RosterDragDropContainer container, GameObject surface)
    {
        var container2 = surface.GetComponent<RosterDragDropContainer>();
        ChangeDisplay(container2.displayType);
        base.OnDragDropRelease(surface);
    }

    public void CancelDrop(RosterDragDropContainer container, GameObject surface)
    {
        // A rejected drop restores the draggable look before the base release.
        ChangeDisplay(DisplayType.Dragable);
        base.OnDragDropRelease(surface);
    }

    protected override void Update()
    {
        base.Update();

        if (Player == null)
        {
            return;
        }

        // When a streak is active, hot takes precedence over cold. If the streak is active but
        // neither flag is set, both badges keep their previous state. The matching timer label
        // gets timeLeft every frame.
        var streak = Player.PlayerStreak;
        if (!Player.IsStreakActive)
        {
            coldStreak.SetActive(false);
            hotStreak.SetActive(false);
        }
        else if (Player.IsHotStreak)
        {
            hotStreak.SetActive(true);
            coldStreak.SetActive(false);
            hotStreakTimer.text = streak.timeLeft;
        }
        else if (Player.IsColdStreak)
        {
            coldStreak.SetActive(true);
            hotStreak.SetActive(false);
            coldStreakTimer.text = streak.timeLeft;
        }
    }
}
