/*
 * Prompt offering to substitute a pitcher or continue, exposing both buttons through a
 * ClickListener. Create runs Init before returning, and Init reads the current game's win-streak
 * state, returning early when no streak is active.
 */
using UnityEngine;
using Baseball.DAO.Game;

public class BenchCoachNeedPitcherPanel : BasePanel
{
    public UIButton substituteButton;
    public UIButton continueButton;
    
    // winstreak counter
    public GameObject streakTimer;
    public UILabel streakTimerLabel;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int showStreakTimerTweenGroup = 81;
    public int hideStreakTimerTweenGroup = 82;

    public static BenchCoachNeedPitcherPanel Create()
    {
        var panel = PanelHelper.Create<BenchCoachNeedPitcherPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        // Init is private, so in this class it runs only from Create.
        panel.Init();
        return panel;
    }

    public ClickListener CreateClickListener()
    {
        var click = new ClickListener();
        click.Attach(substituteButton);
        click.Attach(continueButton);
        return click;
    }

    private void Init()
    {
        InitStreak();
    }

    private void InitStreak()
    {
        InteractiveGameState state = GameLogic.CurrentGame.interactiveState;
        if(!state.IsWinStreakActive)
        {
            return;
        }
    }
}
