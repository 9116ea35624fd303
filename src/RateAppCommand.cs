/*
 * Asks whether the player wants to rate the app. Yes opens the Android review prompt, and any
 * other click opens the help request page for "Rate-App". Either way PlayerPrefs records
 * review.complete as 1 before the command completes.
 */
using System.Collections;
using UnityEngine;
using Prime31;

public class RateAppCommand : TypedBaseCommand<RateAppCommand>
{
    private RateAppPanel rateAppPanel;
    protected override void OnRun()
    {
        CreatePanel();
        StartCoroutine(RateApp());
    }
    
    private void CreatePanel()
    {
        rateAppPanel = RateAppPanel.Create();
    }

    private IEnumerator RateApp()
    {
        ClickListener click = rateAppPanel.CreateClickListener();
        yield return StartCoroutine(click);
        GameObject clickTarget = click.Pop();
        if (clickTarget.name == "Button_Yes")
        {
            AskForReview();
        }
        else
        {
            ApplicationLogic.OpenHelpRequestUrl("Rate-App");
        }
        PlayerPrefs.SetInt("review.complete", 1);
        NotifyComplete();
    }

    public void AskForReview()
    {
        // Title and message come from string table keys, so their text can change without touching
        // this code.
        string title = StringTable.GetExpandedString("review.title");
        string message = StringTable.GetExpandedString("review.body");
        EtceteraAndroid.askForReviewNow(title, message, false);
    }

    protected override void OnDestroy()
    {
        if (rateAppPanel != null)
        {
            rateAppPanel.Destroy();
        }     
    }
}
