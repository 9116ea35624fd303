/*
 * Shows the head-to-head matchup for one opponent. It builds the matchup panel from the game data
 * and the deep-link check, then plays the matchmaking animation. After that it writes pitching and
 * batting biases into the shared game data and wires two buttons that open team views. Opening a
 * view hides the matchup panel; when that child command completes, it is destroyed and the panel
 * is shown again. Destroying this command unhooks the buttons and removes the panel.
 */
using System.Collections;

using UnityEngine;

public class SingleOpponentCommand : TypedBaseCommand<SingleOpponentCommand>
{
    /// <summary>
    /// SetBias writes into this object, so readers see the generated biases only after the
    /// matchmaking animation has ended.
    /// </summary>
    public GameData gameData { get; private set; }

    PlayGameDeepLink deepLink;

    H2HTeamsPanel matchupPanel;

    public static SingleOpponentCommand Create(BaseCommand parent, GameData gameData, PlayGameDeepLink deepLink)
    {
        var self = Create(parent);

        self.gameData = gameData;
        self.deepLink = deepLink;

        return self;
    }

    protected override void OnRun()
    {
        CreatePanel();

        StartCoroutine(Matchup());
    }

    IEnumerator Matchup()
    {
        yield return StartCoroutine(matchupPanel.PlayMatchmakingAnimation());

        // Biases are generated before the buttons are wired, so a team view can only open once
        // they exist.
        SetBias();

        EventDelegate.Add(matchupPanel.opponentTeamButton.onClick, OnOpponentTeamView);
        EventDelegate.Add(matchupPanel.userTeamButton.onClick, OnUserTeamView);
    }

    void CreatePanel()
    {
        matchupPanel = H2HTeamsPanel.Create();
        matchupPanel.Init(gameData.opponent, gameData.position, OpponentLogic.HasDeepLinkOpponent(deepLink));
    }

    /// <summary>
    /// The pitching bias comes from the opponent's pitching ability, and the batting bias from its
    /// total batting ability.
    /// </summary>
    void SetBias()
    {
        gameData.pitchingBias = OpponentLogic.GeneratePitchingBias(gameData.opponent.pitchingAbility);
        gameData.battingBias = OpponentLogic.GenerateTeamBattingBias(gameData.opponent.TotalBattingAbility);
    }

    void OnUserTeamView()
    {
        matchupPanel.Hide(true);

        OpponentTeamCommand teamCommand = OpponentTeamCommand.Create(this, ApplicationSession.Instance.activeUser.team.id, OpponentTeamCommand.PermissionFlags.CanViewClubhouse);
        teamCommand.OnComplete += HandleOnComplete;
        teamCommand.Run();
    }

    void OnOpponentTeamView()
    {
        matchupPanel.Hide(true);

        OpponentTeamCommand teamCommand = OpponentTeamCommand.Create(this, gameData.opponent.teamId, OpponentTeamCommand.PermissionFlags.CanViewClubhouse);
        teamCommand.OnComplete += HandleOnComplete;
        teamCommand.Run();
    }

    /// <summary>
    /// Shared by both team views. Unsubscribing before Destroy keeps the handler from staying
    /// attached to a destroyed command, and then the matchup panel is shown again.
    /// </summary>
    void HandleOnComplete(BaseCommand command)
    {
        command.OnComplete -= HandleOnComplete;
        command.Destroy();

        matchupPanel.Hide(false);
    }

    /// <summary>
    /// The null check covers destruction before OnRun has created the panel.
    /// </summary>
    protected override void OnDestroy()
    {
        if(matchupPanel != null)
        {
            EventDelegate.Remove(matchupPanel.opponentTeamButton.onClick, OnOpponentTeamView);
            EventDelegate.Remove(matchupPanel.userTeamButton.onClick, OnUserTeamView);

            matchupPanel.Destroy();
        }
    }
}
