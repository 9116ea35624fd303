/*
 * Shows the outcome of combining players as before and after values for three attributes, plus the
 * resulting player's name, role sprite and rank. The "before" values come from the roster player
 * whose id was the combine target, and the "after" values come from the player in the server
 * response.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class CombinePlayersRevealPanel : BasePanel 
{
    public UIButton okButton;
    public UISprite playerSprite;
    public UILabel playerName;
    public UILabel attribute1Label;
    public UILabel attribute1Value;
    public UILabel attribute1NewValue;
    public UILabel attribute2Label;
    public UILabel attribute2Value;
    public UILabel attribute2NewValue;
    public UILabel attribute3Label;
    public UILabel attribute3Value;
    public UILabel attribute3NewValue;
    public UILabel rank;

    public static CombinePlayersRevealPanel Create()
    {
        CombinePlayersRevealPanel panel = PanelHelper.Create<CombinePlayersRevealPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
        return panel;
    }
    
    public ClickListener CreateClickListener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach(this.okButton);
        return listener;
    }

    public void Init(CombinePlayersRequest combineRequest)
    {
        // The old values are read from the roster by target id; if the roster has already been
        // updated with the result, the before and after values will match.
        PlayerResult templatePlayer = RosterLogic.GetPlayerById( combineRequest.args.targetPlayerId);
        PlayerResult resultPlayer = combineRequest.response.result.player;

        playerName.text = resultPlayer.PlayerName;
        // The role of the result player decides which labels, stats and sprite are shown; pitchers
        // get focus, speed and mojo, batters get vision, power and luck.
        bool isPitcher = resultPlayer.role == PlayerRole.Pitcher;

        attribute1Label.text = isPitcher ? StringTable.GetExpandedString("attribute.pitcher.focus") : StringTable.GetExpandedString("attribute.batter.vision");
        attribute1Value.text = isPitcher ? templatePlayer.pFocusLevel.ToString() : templatePlayer.bVisionLevel.ToString();
        attribute1NewValue.text = isPitcher ? resultPlayer.pFocusLevel.ToString() : resultPlayer.bVisionLevel.ToString();

        attribute2Label.text = isPitcher ? StringTable.GetExpandedString("attribute.pitcher.speed") : StringTable.GetExpandedString("attribute.batter.power");
        attribute2Value.text = isPitcher ? templatePlayer.pSpeedLevel.ToString() : templatePlayer.bPowerLevel.ToString();
        attribute2NewValue.text = isPitcher ? resultPlayer.pSpeedLevel.ToString() : resultPlayer.bPowerLevel.ToString();

        attribute3Label.text = isPitcher ? StringTable.GetExpandedString("attribute.pitcher.mojo") : StringTable.GetExpandedString("attribute.batter.luck");
        // For pitchers the mojo row reads pLuckLevel; for batters the luck row reads bLuckLevel.
        attribute3Value.text = isPitcher ? templatePlayer.pLuckLevel.ToString() : templatePlayer.bLuckLevel.ToString();
        attribute3NewValue.text = isPitcher ? resultPlayer.pLuckLevel.ToString() : resultPlayer.bLuckLevel.ToString();

        playerSprite.spriteName = isPitcher ? AtlasHelper.pitcherSprite : AtlasHelper.batterSprite;
        // Only the new rank is shown; the rank before the combine is not.
        rank.text = resultPlayer.rank.ToString();
    }
}
