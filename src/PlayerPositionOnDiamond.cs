/*
 * Shows where a player sits on a fielding diamond. Init takes the batter or pitcher path, works
 * out whether the player is in the active lineup and at which position, fills the position labels
 * and reveals the matching base sprite. It then either fades everything for an inactive player or
 * recolours it for a player away from the primary position. Lineup data comes from the passed
 * LineupResult, or from the active user's roster when none is given. The tint colour fields also
 * serve as scratch storage, so the tint methods change them as they run.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerPositionOnDiamond : MonoBehaviour
{
    /// <summary>
    /// When set to true the TintOutOfPosition method will tint the appropriate
    /// sprites on the diamond
    /// </summary>
    public bool TintPlayersOutOfPosition { get; set; }

    #region Position Info
    [Header("Position Info")]
    public UILabel position;
    public UILabel naturalPosition;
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

    #region Player Out Of Position Tweaks
    /// <summary>
    /// RGB that TintOutOfPosition applies to the revealed base sprite. Each tint method keeps the
    /// target's own alpha, and TintInactive replaces this field with the sprite's current colour.
    /// </summary>
    public Color positionTint = new Color(1, 0.31764707f, 0);
    public Color diamondTint = new Color(1,0,0);
    public Color assignedPositionTint = new Color(1,0,0);
    /// <summary>
    /// Alpha on a 0–255 scale that TintInactive divides by 255, so 70 gives about 0.27 opacity on
    /// the sprite, the diamond and the label.
    /// </summary>
    public float inactiveAlphaTint = 70f;
    #endregion

    #region API
    /// <param name="lineupToUse">If not set defaults roster result</param>
    public void Init(PlayerResult player, LineupResult lineupToUse = null)
    {
        Player = player;

        // Any role other than Batter takes the pitcher path.
        if (player.role == PlayerRole.Batter)
        {
            InitBatter(lineupToUse);
        }
        else
        {
            InitPitcher(lineupToUse);
        }
    }

    public PlayerResult Player;
    #endregion

    #region Pitcher
    private void InitBatter(LineupResult lineupToUse)
    {
        // With no explicit lineup, the logged-in user's roster supplies the fielding lineup and
        // bench.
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
            onActiveLineup = RosterLogic.PitcherIsInActiveLineup(Player);
        }
        else
        {
            // With an explicit lineup, a pitcher counts as active if its id is in either the
            // batting lineup or the relievers list.
            onActiveLineup = lineupToUse.battingLineup.Contains(Player.id) 
                || lineupToUse.relievers.Contains(Player.id);
        }
        // Only a position if the player is in the lineup
        if (naturalPosition != null)
            naturalPosition.text = EnumConverter.PlayerPositionToString(Player.primaryPosition, Player.specialization);
        // Inactive pitchers show "IA". Active ones show their primary position, so the pitcher
        // path never recolours a pitcher as out of position.
        position.text = onActiveLineup ? EnumConverter.PlayerPositionToString(Player.primaryPosition, Player.specialization) : "IA";

        if (onActiveLineup)
        {
            pitcher.gameObject.SetActive(true);
        }
        else
        {
            TintInactive(pitcher);
        }
    }
    #endregion

    #region Position Info
    private void InitPositionInfo(
        System.Collections.Generic.List<long> fieldingLineup
        , System.Collections.Generic.List<long> bench)
    {
        // Bench players count as active lineup members but get the Bench position rather than a
        // field slot.
        bool isInBench = bench.Contains(Player.id);
        bool onActiveLineup = isInBench || fieldingLineup.Contains(Player.id);
        PlayerPosition assignedPosition;

        if (isInBench)
        {
            assignedPosition = PlayerPosition.Bench;
        }
        else if (onActiveLineup)
        {
            // The fielding lineup is ordered, so the index of the player's id is mapped to a field
            // position by LineupLogic.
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
        if (naturalPosition != null)
            naturalPosition.text = EnumConverter.PlayerPositionToString(Player.primaryPosition, Player.specialization);
        position.text = onActiveLineup ? EnumConverter.PlayerPositionToString(assignedPosition, Player.specialization) : "IA";

        // Bench and None have no sprite, so for them only the diamond and the label are dimmed or
        // recoloured.
        UISprite positionSprite = PositionSprite(assignedPosition);

        if (positionSprite != null)
        {
            positionSprite.gameObject.SetActive(true);
        }

        // Color out of position
        if (!onActiveLineup)
        {
            // Inactive players are faded whether or not TintPlayersOutOfPosition is set.
            TintInactive(positionSprite);
        }
        else if (assignedPosition != Player.primaryPosition
            && assignedPosition != PlayerPosition.Bench)
        {
            // Reached only for a field position that differs from the primary position, since
            // bench players are exempt.
            TintOutOfPosition(positionSprite);
        }
    }

    private void TintInactive(UISprite positionSprite)
    {
        float alpha = inactiveAlphaTint/255f;
        
        if (positionSprite != null)
        {
            // Copying the sprite's own colour means only its alpha changes. This also overwrites
            // positionTint, so a later TintOutOfPosition call would reuse the sprite's colour.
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

    private void TintOutOfPosition(UISprite positionSprite)
    {
        // With the flag off, an out-of-position player looks the same as one at the primary
        // position, because the flag is only read while Init runs.
        if (!TintPlayersOutOfPosition)
        {
            return;
        }

        if (positionSprite != null)
        {
            // The current alpha is kept and the tint's RGB is swapped in.
            positionTint.a = positionSprite.color.a;
            positionSprite.color = positionTint;
        }

        diamondTint.a = diamond.color.a;
        diamond.color = diamondTint;

        assignedPositionTint.a = position.color.a;
        position.color = assignedPositionTint;
    }

    private UISprite PositionSprite(PlayerPosition position)
    {
        // Maps a position to its diamond sprite. Bench, None and any unlisted value give null,
        // which every caller checks before use.
        switch (position)
        {
            case PlayerPosition.Catcher:
                return catcher;
            case (PlayerPosition.FirstBase):
                return firstBase;
            case (PlayerPosition.SecondBase):
                return secondBase;
            case (PlayerPosition.ThirdBase):
                return thirdBase;
            case (PlayerPosition.ShortStop):
                return shortStop;
            case (PlayerPosition.LeftField):
                return leftField;
            case (PlayerPosition.CenterField):
                return centerField;
            case (PlayerPosition.RightField):
                return rightField;
            case (PlayerPosition.Pitcher):
                return pitcher;
            default:
                return null;
        }
    }
    #endregion
}
