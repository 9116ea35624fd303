/*
 * Fills a grid with eight career stat tiles for one player, using batting stats for batters and
 * pitching stats for every other role. Each value shows the "not available" string when that stat
 * block is null. Init must be called after Create. When a team logo sku is given, Init also points
 * both logo textures at it.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerInfoPanel : BasePanel
{
    public int hidePanelForRenameTweenGroup = 801;
    public int showPanelForRenameTweenGroup = 802;
    public GameObject careerAttributePrefab;
    public UIGrid attributeGrid;
    public TeamLogoTexture primaryLogo;
    public TeamLogoTexture backgroundLogo;
    public UIPlayTween playTween;

    string NA;
    PlayerBase Player;

    public static PlayerInfoPanel Create()
    {
        return PanelHelper.Create<PlayerInfoPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void Init(PlayerBase player, string teamLogoSku)
    {
        // Read again on each Init, so a change of language is picked up.
        NA = StringTable.GetExpandedString("generic.notAvailable");
        Player = player;

        if (Player.role == PlayerRole.Batter)
        {
            SetBatterAttributes();
        }
        else
        {
            SetPitcherAttributes();
        }
        //Only update logos when value is specified.
        if(string.IsNullOrEmpty(teamLogoSku)) return;
        primaryLogo.sku = teamLogoSku;
        backgroundLogo.sku = teamLogoSku;
    }

    void SetBatterAttributes()
    {
        bool hasStats = Player.battingStats != null;

        CreateAttribute(1, "GP", (hasStats ? Player.battingStats.games.ToString() : NA));
        CreateAttribute(2, "AB", (hasStats ? Player.battingStats.atBats.ToString() : NA));
        CreateAttribute(3, "R", (hasStats ? Player.battingStats.runs.ToString() : NA));
        CreateAttribute(4, "H", (hasStats ? Player.battingStats.hits.ToString() : NA));
        CreateAttribute(5, "HR", (hasStats ? Player.battingStats.homeRuns.ToString() : NA));
        CreateAttribute(6, "SO", (hasStats ? Player.battingStats.strikeOuts.ToString() : NA));
        CreateAttribute(7, "AVG", (hasStats ? PlayerLogic.FormatBattingAverage(Player.battingStats.BattingAverage) : NA));
        CreateAttribute(8, "SB", (hasStats ? Player.battingStats.stolenBases.ToString() : NA));

        // Once all eight tiles exist, the grid is handed to OneTick.
        StartCoroutine(OneTick(attributeGrid));
    }

    void SetPitcherAttributes()
    {
        bool hasStats = Player.pitchingStats != null;

        CreateAttribute(1, "W", (hasStats ? Player.pitchingStats.wins.ToString() : NA));
        CreateAttribute(2, "L", (hasStats ? Player.pitchingStats.losses.ToString() : NA));
        CreateAttribute(3, "ERA", (hasStats ? Player.pitchingStats.ERA : NA));
        CreateAttribute(4, "IP", (hasStats ? InningsPitched(Player.pitchingStats.outs) : NA));
        CreateAttribute(5, "K", (hasStats ? Player.pitchingStats.strikeOuts.ToString() : NA));
        CreateAttribute(6, "SHO", (hasStats ? Player.pitchingStats.shutouts.ToString() : NA));
        CreateAttribute(7, "NOH", (hasStats ? Player.pitchingStats.noHitters.ToString() : NA));
        CreateAttribute(8, "PG", (hasStats ? Player.pitchingStats.perfectGames.ToString() : NA));

        StartCoroutine(OneTick(attributeGrid));
    }

    /// <summary>
    /// Turns outs into innings as whole innings plus a ".1" or ".2" for extra outs. For example, 17
    /// outs gives "5.2" and 18 gives "6".
    /// </summary>
    string InningsPitched(int numberOfOuts)
    {
        int toOrOut = numberOfOuts % 3;
        return string.Format("{0}{1}", 
            (numberOfOuts / 3).ToString(),
            (toOrOut != 0 ? "." + toOrOut : string.Empty));
    }

    void CreateAttribute(int index, string title, string value)
    {
        GameObject obj = NGUITools.AddChild(attributeGrid.gameObject, careerAttributePrefab);
        // The name starts with the index, so the object names follow the fixed stat order.
        obj.name = index.ToString() + "_Attribute";
        CareerAttribute attributeUI = obj.GetComponent<CareerAttribute>();
        attributeUI.Init(title, value);
    }

    public void HidePanelForPlayerRename(bool hide)
    {
        int tweenGroup = hide ? this.hidePanelForRenameTweenGroup : this.showPanelForRenameTweenGroup;
        PlayTweenHelper.PlayTweenGroup(this.playTween, tweenGroup, AnimationOrTween.Direction.Forward);
    }
}
