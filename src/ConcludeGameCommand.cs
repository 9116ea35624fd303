using System.Collections.Generic;

/// <summary>
/// This command exist to abstract where previously the generic EndOfGameCommand was being used.
/// It determines whether the game that the user just played, was a friendly game 
///    If its a friendly game, it hands that game off to the user they played against, 
///    otherwise, it replaces the EndOfGameCommand.
/// </summary>
public class ConcludeGameCommand : TypedBaseCommand<ConcludeGameCommand> {

    #region Fields
    private GameData gameData;
    private BackButtonHelper backButtonHelper;

    #endregion

    #region Creator
    public static ConcludeGameCommand Create(BaseCommand parent, GameData gameData, BackButtonHelper backButtonHelper) {
        ConcludeGameCommand command = TypedBaseCommand<ConcludeGameCommand>.Create(parent);
        command.gameData = gameData;
        command.backButtonHelper = backButtonHelper;

        return command;
    }

    #endregion


    /// <summary>
    /// A friendly game is handed off to the opponent by name. Every other game goes through the
    /// standard end-of-game flow.
    /// </summary>
    protected override System.Collections.IEnumerator RunInternal() {

        if (GameLogic.ShouldHandOffFriendlyGame) {

            var handoffCommand = FriendlyGameHandoffCommand.Create(this, gameData.opponent.name);
            yield return StartCoroutine(handoffCommand.RunAndWait());
            handoffCommand.Destroy();
        }
        else {

            var endGameCommand = EndOfGameCommand.Create(this, backButtonHelper);
            yield return StartCoroutine(endGameCommand.RunAndWait());
            endGameCommand.Destroy();
        }
    }
}
