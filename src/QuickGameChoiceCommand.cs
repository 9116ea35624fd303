/*
 * Lets the player pick a normal or quick game before play and, when the quick game is locked,
 * walks through unlocking it. RunInternal waits for one click on the choice panel. A locked quick
 * game leads to ConfirmPurchaseQuickGame, which shows PurchaseQuickGameCommand and, on Ok, calls
 * PurchaseQuickGame to check funds and send the unlock request. The outcome is left in result, and
 * ShouldPlayGame is true only for NormalGame or QuickGame. The lineup panel passed to Create is
 * hidden during the purchase steps and shown again afterwards.
 */
using System.Collections;
using UnityEngine;
using Baseball;
using Baseball.DAO.Results;

public class QuickGameChoiceCommand : TypedBaseCommand<QuickGameChoiceCommand>
{
    public enum Result
    {
        Back,
        Failure,
        QuickGame,
        NormalGame
    }
    
    /// <summary>
    /// Defaults to Back, the enum's zero value; NoClick, a declined offer and insufficient funds
    /// all leave it there.
    /// </summary>
    public QuickGameChoiceCommand.Result result;
    
    private QuickGameChoicePanel choicePanel;
    private BasePanel lineupPanel;
    
    private const string choicePanelTitle = "PLAY GAME";
    private const string choicePanelMessage = "Choose a game type";
    private const string normalGameButtonLabel = "NORMAL GAME";
    /// <summary>
    /// A static initialiser reads this from the session once, when the type is first initialised,
    /// and every instance shares it.
    /// </summary>
    private static QuickGameUnlockResult quickGameUnlock = ApplicationSession.Instance.quickGameUnlock;

    public bool ShouldPlayGame { get { return result == Result.NormalGame || result == Result.QuickGame; } }

    public static QuickGameChoiceCommand Create(BaseCommand parent, BasePanel lineupPanel)
    {
        QuickGameChoiceCommand ret = TypedBaseCommand<QuickGameChoiceCommand>.Create(parent);
        ret.lineupPanel = lineupPanel;
        ret.choicePanel = QuickGameChoicePanel.Create();
        // The quick game button is labelled with the unlock's display name.
        ret.choicePanel.Init(normalGameButtonLabel, quickGameUnlock.displayName, choicePanelMessage, choicePanelTitle);
        return ret;
    }
    
    protected override IEnumerator RunInternal()
    {
        ClickListener click = choicePanel.CreateClickListener();
        yield return StartCoroutine(click);
        
        GameObject clickTarget = click.Pop();
        switch (clickTarget.name)
        {            
            case "ButtonNormalGame":
                result = Result.NormalGame;
                break;
            case "ButtonQuickGame":
                if (UserLogic.IsQuickGameUnlocked)
                {
                    result = Result.QuickGame;
                }
                else 
                {
                    yield return StartCoroutine(ConfirmPurchaseQuickGame());
                }
                break;
            case "NoClick":
                break;
        }
    }

    private IEnumerator ConfirmPurchaseQuickGame()
    {   
        lineupPanel.Hide(true);
        // The choice panel is destroyed before the purchase offer appears and is not shown again
        // in this flow.
        choicePanel.Destroy();
        
        PurchaseQuickGameCommand quickGamePurchase = PurchaseQuickGameCommand.Create(this, quickGameUnlock);
        yield return StartCoroutine(quickGamePurchase.RunAndWait());
        quickGamePurchase.Destroy();
        
        switch (quickGamePurchase.result)
        {
            case PurchaseQuickGameCommand.Result.Ok:
                yield return StartCoroutine(PurchaseQuickGame());
                break;
            // Back leaves result unchanged, while Failure and any unexpected value set Failure.
            case PurchaseQuickGameCommand.Result.Back:
                break;
            case PurchaseQuickGameCommand.Result.Failure:
                result = Result.Failure;
                break;
            default:
                result = Result.Failure;
                Debug.LogWarning("Unexpected result");
                break;
        }
        
        lineupPanel.Hide(false);
    }
    
    private IEnumerator PurchaseQuickGame()
    {
        // Funds are checked locally against the unlock's own price and currency before any
        // request. If they are short, the player sees the funds screen and result stays as it was.
        if (!GameLogic.HasEnoughCurrency(quickGameUnlock.price, quickGameUnlock.currency))
        {
            yield return StartCoroutine(ShowInsufficientFunds());
            yield break;
        }
        
        PurchaseQuickGameUnlockRequest purchaseRequest = new PurchaseQuickGameUnlockRequest();
                
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, purchaseRequest, "Unlocking " + quickGameUnlock.displayName);
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            result = Result.Failure;
            yield break;
        }
        
        // The response carries both the updated user and the balance; both are stored before
        // result is set to QuickGame.
        ApplicationSession.Instance.activeUser.userResult = purchaseRequest.response.result.user;
        UserLogic.BalanceUpdate(purchaseRequest.response.result.balance);
        
        result = Result.QuickGame;
    }
    
    private IEnumerator ShowInsufficientFunds()
    {
        InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, quickGameUnlock.currency);
        yield return StartCoroutine(fundsCommand.RunAndWait());
        fundsCommand.Destroy();
    }
    
    protected override void OnDestroy()
    {
        if (choicePanel != null)
        {
            choicePanel.Destroy();
        }
    }
}
