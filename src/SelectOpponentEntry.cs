/*
 * Fills one opponent card from an OpponentTeam and plays its entry and exit tween groups. Init
 * points both buttons at the opponent, builds the scouting bars, team labels and win bonus. Enter,
 * ExitUnselected and ExitSelected each switch the one shared UIPlayTween to their own group before
 * playing, so they should not overlap. Opponent keeps the value passed to Init, while the opponent
 * button ends up holding the result of OpponentLogic.SetBias.
 */
using Baseball.DAO.Results;
using System;
using System.Collections;
using UnityEngine;

public class SelectOpponentEntry : MonoBehaviour
{
    [Header("Sections")]
    public GameObject clubhouseNameSection;
    public GameObject winBonusSection;

    [Header("Buttons")]
    public SelectOpponentButton opponentButton;
    public TeamInfoButton teamInfoButton;

    [Header("Scouting Report")]
    public ScoutingReportEntry scoutingReport;

    [Header("TeamData")]
    public UILabel leaguePosition;
    public UILabel teamCity;
    public UILabel teamName;
    public UILabel clubhouseName;
    public TeamLogoTexture teamLogo;

    [Header("Win Bonus")]
    public UILabel winBonusAmount;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int moveInTweenGroup = 6;
    public int unselectedExitTweenGroup = 7;
    public int selectedExitTweenGroup = 11;

    public OpponentLogic.OpponentTeam Opponent { get; private set; }

    public void Init(GameData gameData, OpponentLogic.OpponentTeam opponent)
    {
        Opponent = opponent;

        SetButtonReferences(opponent);
        SetScoutingReport(gameData, opponent);
        SetTeamData(opponent);
        SetWinBonus(opponent);
    }

    public void Enter()
    {
        playTween.tweenGroup = moveInTweenGroup;
        playTween.Play(true);
    }

    /// <summary>
    /// The callback is added as a one-shot onFinished delegate (last argument true), so it runs
    /// once when this exit finishes and is then removed.
    /// </summary>
    public void ExitUnselected(Action callback = null)
    {
        playTween.tweenGroup = unselectedExitTweenGroup;

        if (callback != null)
        {
            EventDelegate.Add(playTween.onFinished, () => { callback(); }, true);
        }

        playTween.Play(true);
    }

    /// <summary>
    /// Yields until the selected-exit group finishes, whereas ExitUnselected reports completion
    /// through a callback.
    /// </summary>
    public IEnumerator ExitSelected()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, selectedExitTweenGroup, AnimationOrTween.Direction.Forward));
    }

    private void SetButtonReferences(OpponentLogic.OpponentTeam opponent)
    {
        opponentButton.opponentTeam = opponent;
        teamInfoButton.teamInfo = opponent.team;
    }

    private void SetScoutingReport(GameData gameData, OpponentLogic.OpponentTeam opponent)
    {
        opponent = OpponentLogic.SetBias(opponent);

        // refresh OpponentTeam in buttons
        opponentButton.opponentTeam = opponent;

        // Both bars share the thresholds: opponentThreshold is the away limit and teamThreshold is
        // the home limit.
        scoutingReport.InitBattingBar(opponent.battingBias, gameData.opponentThreshold, gameData.teamThreshold);
        scoutingReport.InitPitchingBar(opponent.pitchingBias, gameData.opponentThreshold, gameData.teamThreshold);
    }

    private void SetTeamData(OpponentLogic.OpponentTeam opponent)
    {
        leaguePosition.text = LeaguePosition(opponent);
        teamCity.text = opponent.team.location;
        teamName.text = opponent.team.name;
        teamLogo.sku = opponent.team.logoSku;
        SetClubhouseName(opponent);
    }

    private void SetWinBonus(OpponentLogic.OpponentTeam opponent)
    {
        // Example: a standingsBonus of 25 shows "+25". A bonus of zero or less hides the section,
        // although the label is still written.
        var rp = opponent.team.standingsBonus;
        winBonusAmount.text = string.Format("+{0}", rp);
        winBonusSection.SetActive(rp > 0);
    }

    private void SetClubhouseName(OpponentLogic.OpponentTeam opponent)
    {
        // A null or empty name hides the section and leaves the previous label text in place.
        var hasClubhouse = !string.IsNullOrEmpty(opponent.team.clubhouseName);

        clubhouseNameSection.SetActive(hasClubhouse);

        if (hasClubhouse)
        {
            clubhouseName.text = opponent.team.clubhouseName;
        }
    }

    private string LeaguePosition(OpponentLogic.OpponentTeam opponent)
    {
        // A team without a group position gets an empty label, and position 3 shows "#3".
        if (!opponent.team.leagueGroupPosition.HasValue)
            return string.Empty;
        else
            return string.Format("#{0}", opponent.team.leagueGroupPosition.Value);
    }
}
