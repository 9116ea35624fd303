/*
 * Shows rewarded videos in a loop until the player stops. If no video is available yet, it shows a
 * cancelable loading panel and polls each frame for up to five seconds. After each video, a
 * positive reward is added to the running total and a confirmation panel is offered; choosing yes
 * plays another video, and anything else exits. Music stopped before playback is restarted on
 * exit. activePanel tracks whichever panel is on screen, so OnDestroy can remove it if the command
 * is destroyed mid-flow.
 */
using UnityEngine;
using System.Collections;

public class ShowRewardedVideoCommand : TypedBaseCommand<ShowRewardedVideoCommand>
{
    /// <summary>
    /// Measured in seconds against Time.realtimeSinceStartup, so Time.timeScale does not stretch
    /// it.
    /// </summary>
    const float kAvailableVideoTimeout = 5f;

    /// <summary>
    /// Set only when StopMusic finds music playing, so Exit restarts music only if this command
    /// stopped it.
    /// </summary>
    bool shouldStartMusicOnExit;
    BasePanel activePanel;

    /// <summary>
    /// Accumulates over every video in the loop. For example, rewards of 10 and then 15 leave 25
    /// for the caller.
    /// </summary>
    public int totalRewardAmount { get; private set; }

    protected override void OnRun()
    {
        AttemptToShowRewardedVideo();
    }

    void AttemptToShowRewardedVideo()
    {
        Log("AttemptToShowRewardedVideo");

        if(TorrifenSupersonicManager.instance.isRewardedVideoAvailable)
        {
            ShowRewardedVideo();
        }
        else
        {
            WaitForVideoToBecomeAvailable();
        }
    }

    void WaitForVideoToBecomeAvailable()
    {
        StartCoroutine(WaitForVideoToBecomeAvailableAux());
    }

    IEnumerator WaitForVideoToBecomeAvailableAux()
    {
        Log("WaitForVideoToBecomeAvailableAux");

        // The cancel button's lambda captures this local. The polling loop sees the change on its
        // next frame.
        bool cancel = false;

        var onClickCancel = new EventDelegate.Callback(()=>
        {
            cancel = true;
        });

        var panel = ActivityPanel.Create();
        panel.message = "Loading video...";
        panel.AllowCancel = true;
        EventDelegate.Add(panel.cancelButton.onClick, onClickCancel);
        panel.Load(0f);

        activePanel = panel;

        // The loop ends on availability, cancel or timeout. The checks afterwards put cancel
        // first, so cancelling wins even if a video became available in the same frame.
        var endTime = Time.realtimeSinceStartup + kAvailableVideoTimeout;

        while(!TorrifenSupersonicManager.instance.isRewardedVideoAvailable
                && !cancel
                && Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }

        // The callback is removed before the panel is destroyed, and activePanel is cleared so
        // OnDestroy does not destroy it again.
        EventDelegate.Remove(panel.cancelButton.onClick, onClickCancel);

        panel.Destroy();

        activePanel = null;

        if(cancel)
        {
            Exit();
        }
        else if(TorrifenSupersonicManager.instance.isRewardedVideoAvailable)
        {
            ShowRewardedVideo();
        }
        else
        {
            ShowFailedToLoadError();
        }
    }

    void ShowFailedToLoadError()
    {
        StartCoroutine(ShowFailedToLoadErrorAux());
    }

    IEnumerator ShowFailedToLoadErrorAux()
    {
        Log("ShowFailedToLoadErrorAux");

        yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "popupRewardedVideoFailedToLoad", null));

        Exit();
    }

    void ShowRewardedVideo()
    {
        StartCoroutine(ShowRewardedVideoAux());
    }

    IEnumerator ShowRewardedVideoAux()
    {
        Log("ShowRewardedVideoAux");

        StopMusic();

        var result = new TorrifenSupersonicManager.RewardedVideoResult();

        yield return StartCoroutine(TorrifenSupersonicManager.instance.ShowRewardedVideo(result));

        // A reward of zero or less counts as not rewarded. The command exits without a
        // confirmation panel and leaves the total unchanged.
        if(result.rewardAmount > 0)
        {
            totalRewardAmount += result.rewardAmount;

            ShowRewardConfirmationPanel(result.rewardAmount);
        }
        else
        {
            Exit();
        }
    }

    void StopMusic()
    {
        if(MusicCommand.Instance.IsPlaying)
        {
            shouldStartMusicOnExit = true;

            MusicCommand.Instance.EndMusic();
        }
    }

    void ShowRewardConfirmationPanel(int rewardAmount)
    {
        StartCoroutine(ShowRewardConfirmationPanelAux(rewardAmount));
    }

    IEnumerator ShowRewardConfirmationPanelAux(int rewardAmount)
    {
        Log("ShowRewardConfirmationPanelAux");

        var panel = EarnCreditsConfirmationPanel.Create();
        panel.Init(rewardAmount);

        activePanel = panel;

        yield return StartCoroutine(panel.TweenIn());

        var click = panel.CreateClickListener();
        yield return StartCoroutine(click.WaitForClick());
        var target = click.Pop();
        var targetName = target.name;

        yield return StartCoroutine(panel.TweenOut());

        panel.Destroy();

        activePanel = null;

        // The clicked object is matched to the yes button by name. Any other target ends the loop.
        if(targetName == panel.buttonYes.name)
        {
            ShowRewardedVideo();
        }
        else
        {
            Exit();
        }
    }

    /// <summary>
    /// Every path out of this class goes through here. It always restarts the title track, whatever
    /// was playing before.
    /// </summary>
    void Exit()
    {
        Log("Exit");

        if(shouldStartMusicOnExit)
        {
            MusicCommand.Instance.PlayMusic(MusicCommand.Music.Title);
        }

        base.Exit();
    }

    /// <summary>
    /// If the command is destroyed while a panel is up, this removes the loading or confirmation
    /// panel that was recorded.
    /// </summary>
    protected override void OnDestroy()
    {
        if(activePanel!=null)
        {
            activePanel.Destroy();
            activePanel = null;
        }
    }

    void Log(string s)
    {
    }
}
