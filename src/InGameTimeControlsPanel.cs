/*
 * Builds and drives the in-game time control strip: a pause button, a speed button with its label,
 * and a win-streak counter. Create sets the speed label from the user's stored sim speed, picks
 * the pause label from whether the user's team is batting, and reveals the streak timer when a win
 * streak is active. RequestTimeout swaps the pause button for the active-pause object.
 * StartTimeout brings the button back with a play icon and a resume label, and BreakHuddle
 * restores the speed button and pause icon. Button clicks go through the ClickListener returned by
 * CreateClickListener.
 */
using System;
using UnityEngine;
using Baseball.DAO.Game;


public class InGameTimeControlsPanel : BasePanel
{
    public GameObject activePause;

    public UIButton pauseButton;
    public UIButton speedButton;
    public UISprite playPauseIcon;
    public UILabel pauseLabel;
    public UILabel timeLabel;
    public GameObject streakTimer;
    public UILabel streakTimerLabel;


    [Header("Tweens")]
    public UIPlayTween playTween;

	public int showStreakTimerTweenGroup = 81;


    public static InGameTimeControlsPanel Create()
    {
        InGameTimeControlsPanel panel = PanelHelper.Create<InGameTimeControlsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        panel.SetSpeed((int)UserLogic.GetSimSpeed());
        panel.UpdatePauseLabel();
        panel.InitStreak();
        return panel;
    }


    public ClickListener CreateClickListener()
    {
        var clickListener = new ClickListener();

        clickListener.Attach(pauseButton);
        clickListener.Attach(speedButton);


        return clickListener;
    }


    public void RequestTimeout()
    {
        // Nothing changes unless both objects exist; while a timeout is requested, the
        // active-pause object stands in for the pause button.
        if(activePause != null && pauseButton.gameObject != null)
        {
            activePause.SetActive(true);
            pauseButton.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Undoes RequestTimeout, but the button comes back showing the play icon and a resume label
    /// until BreakHuddle resets them.
    /// </summary>
    public void StartTimeout()
    {
        playPauseIcon.spriteName = AtlasHelper.timeControlsPlaySprite;
        activePause.SetActive(false);
        pauseLabel.text = StringTable.GetExpandedString("game.pause.resume");
        pauseButton.gameObject.SetActive(true);
    }


    public void HideSpeedControls()
    {
        speedButton.gameObject.SetActive(false);
    }


    public void BreakHuddle()
    {
        // Re-shows the speed button if HideSpeedControls hid it earlier.
        if(!speedButton.gameObject.activeInHierarchy)
            speedButton.gameObject.SetActive(true);

        playPauseIcon.spriteName = AtlasHelper.timeControlsPauseSprite;
        UpdatePauseLabel();
    }


    public void OnTeamChange()
    {
        UpdatePauseLabel();
    }


    void UpdatePauseLabel()
    {
        // A batting team gets the take-control prompt and a fielding team the pitcher-substitution
        // prompt; OnTeamChange calls this again so the label follows the current side.
        if (GameLogic.IsUserTeamBatting)
        {
            pauseLabel.text = StringTable.GetExpandedString("game.pause.takeControl");
        }
        else
        {
            pauseLabel.text = StringTable.GetExpandedString("game.pause.subPitcher");
        }
    }


    public void SetSpeed(int newSpeed)
    {
        // The int is cast back to SimSpeeds and the member's name, upper-cased, becomes the label;
        // a value with no matching member prints as its number.
        timeLabel.text = ((GameSession.SimSpeeds)newSpeed).ToString().ToUpper();
    }


    private void InitStreak()
    {
        InteractiveGameState interactiveState = GameLogic.CurrentGame.interactiveState;
        // Without an active streak the timer is left in its prefab state and no tween plays.
        if (!interactiveState.IsWinStreakActive)
            return;

        streakTimerLabel.text = interactiveState.winStreakCount.ToString();

        streakTimer.SetActive(true);

        // Plays only the tween group whose id is in showStreakTimerTweenGroup, which reveals the
        // counter set just above.
        playTween.tweenGroup = showStreakTimerTweenGroup;
        playTween.Play(forward: true);
    }

}
