/*
 * Shows the scoreboard header: logos, scores, inning number and half, occupied bases, outs, and
 * the ball–strike count. Create fills it once from the current game through Init. ShowPlayResults
 * then updates the batting side's score, the bases, the outs and the count from a play summary,
 * while the inning number and half keep what Init set. PlayProcToEndPoint spawns a proc effect and
 * lets a caller yield until it has finished.
 */
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using System.Collections;
using UnityEngine;

public class InGameHeaderPanel : BasePanel
{
    [Header("Sprites")]
    public UISprite firstBase;
    public UISprite secondBase;
    public UISprite thirdBase;
    public UISprite out1;
    public UISprite out2;
    public UISprite topHalf;

    [Header("Labels")]
    public UILabel homeTeamScore;
    public UILabel awayTeamScore;
    public UILabel balls;
    public UILabel strikes;
    public UILabel inning;

    [Header("TeamLogoTextures")]
    public TeamLogoTexture homeTeamLogo;
    public TeamLogoTexture awayTeamLogo;

    [Header("Procs")]
    public GameObject procPrefab;
    public GameObject startPointLocator;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int showStreakTimerTweenGroup = 81;
    public int hideStreakTimerTweenGroup = 82;

    public static InGameHeaderPanel Create()
    {
        var panel = PanelHelper.Create<InGameHeaderPanel>("InGameHeaderPanel", UIRoot.Scaling.ConstrainedOnMobiles);
        panel.Init();
        return panel;
    }

    void Init()
    {
        // Init and ShowPlayResults share the SetInningFrame, SetDiamond, SetOuts and SetCount
        // helpers, so both paths draw the same way.
        var game = GameLogic.CurrentGame;
        var inning = game.inning;

        homeTeamLogo.sku = game.homeTeam.logoSku;
        awayTeamLogo.sku = game.awayTeam.logoSku;
        homeTeamScore.text = game.homeTeam.TotalRuns.ToString();
        awayTeamScore.text = game.awayTeam.TotalRuns.ToString();
        this.inning.text = inning.number.ToString();

        SetInningFrame(inning.frame);
        SetDiamond(PlayLogic.PlayerOnFirst, PlayLogic.PlayerOnSecond, PlayLogic.PlayerOnThird);
        SetOuts(inning.outCount);
        SetCount(inning.batter.ballCount, inning.batter.strikeCount);
    }

    public void ShowPlayResults(PlaySummary play)
    {
        // In the top frame the away team bats, so the play's totalRuns goes to the away score.
        // Otherwise it goes to the home score.
        if (play.inningFrame == InningFrame.Top)
        {
            awayTeamScore.text = play.totalRuns.ToString();
        }
        else
        {
            homeTeamScore.text = play.totalRuns.ToString();
        }

        // A null player on a base means that base is drawn empty.
        SetDiamond(play.playerOnFirst != null, play.playerOnSecond != null, play.playerOnThird != null);
        SetOuts(play.outCount);
        SetCount(play.ballCount, play.strikeCount);
    }

    public IEnumerator PlayProcToEndPoint(BuffEffectResult proc, Transform endPoint)
    {
        // The effect is parented under startPointLocator, so it starts from that locator's place
        // in the UI.
        GameObject go = NGUITools.AddChild(startPointLocator, procPrefab);

        SkillProcDynamicMovement skillProc = go.GetComponent<SkillProcDynamicMovement>();
        // If the prefab lacks the movement component, the coroutine ends without waiting.
        if (skillProc != null)
        {
            skillProc.SetStartAndEndPoint(startPointLocator.transform, endPoint);
            // Yielding on the nested coroutine holds the caller until ShowProc completes.
            yield return StartCoroutine(skillProc.ShowProc(proc));
        }
    }

    void SetInningFrame(InningFrame inningFrame)
    {
        if (inningFrame == InningFrame.Top)
        {
            // The top half is shown by flipping the sprite vertically, and the bottom half by
            // leaving it unflipped.
            topHalf.flip = UIBasicSprite.Flip.Vertically;
        }
        else
        {
            topHalf.flip = UIBasicSprite.Flip.Nothing;
        }
    }

    void SetDiamond(bool firstBase, bool secondBase, bool thirdBase)
    {
        this.firstBase.gameObject.SetActive(firstBase);
        this.secondBase.gameObject.SetActive(secondBase);
        this.thirdBase.gameObject.SetActive(thirdBase);
    }

    void SetOuts(int outCount)
    {
        // There are two indicators. 0 outs shows neither, 1 shows out1, and 2 or more shows both.
        out1.gameObject.SetActive(outCount > 0);
        out2.gameObject.SetActive(outCount > 1);
    }

    void SetCount(int ballCount, int strikeCount)
    {
        balls.text = ballCount.ToString();
        strikes.text = strikeCount.ToString();
    }
}
