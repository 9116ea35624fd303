/*
 * Plays an interstitial video ad for one placement and records whether it was shown or skipped.
 * RunInternal looks up the placement's source config from the targeting data. If the view limit
 * allows it, RunInternal plays the configured provider and then its fallback if nothing played. It
 * logs failures when still nothing played, then records the ad as skipped or shown. The
 * showedVideo field is the shared state: PlayProvider sets it and RunInternal reads it after each
 * attempt. Recording writes key/value pairs into the user's story progress, both locally and
 * through one server request per pair. The static Prepare preloads the same provider ahead of
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowInterstitialAdVideoCommand : TypedBaseCommand<ShowInterstitialAdVideoCommand>
{
    /// <summary>
    /// Used to look up the source config and, as its ToString text, as the label on every ad event.
    /// </summary>
    public InterstitialAdVideoPlacement placement;

    /// <summary>
    /// Set to true only by PlayProvider after a provider's ShowVideo finishes. Nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool showedVideo;

    private VideoAdPanel videoAdPanel;
    private GameLoaderPanel loaderPanel;

    /// <summary>
    /// The loader panel is shown with no null check on the skipped and failed paths, so it must be
    /// supplied. The video ad panel may be null, because every use of it is guarded.
    /// </summary>
    public static ShowInterstitialAdVideoCommand Create(BaseCommand parent, InterstitialAdVideoPlacement placement, GameLoaderPanel loaderPanel, VideoAdPanel videoAdPanel)
    {
        var self = TypedBaseCommand<ShowInterstitialAdVideoCommand>.Create(parent);

        self.placement = placement;
        self.loaderPanel = loaderPanel;
        self.videoAdPanel = videoAdPanel;

        return self;
    }

    protected override IEnumerator RunInternal()
    {
        var targetingData = AdLogic.GetTargetingData();
        var sourceConfig = AdLogic.FindPlacementSource(placement, targetingData);
        // With no source config, the command ends at once: no loader, no progress update and no
        // PostAdVideo.
        if (sourceConfig == null)
            yield break;

        IVideoAdProvider videoAdProvider = CreateVideoAdProvider(sourceConfig.provider);
        IVideoAdProvider fallbackAdProvider = null;

        // When the view limit says no, no provider is created or played. The else branch only
        // shows the loader and records a skip.
        if (AdViewLimitLogic.ShouldShowAd(sourceConfig.adViewLimitId))
        {
            yield return StartCoroutine(PlayProvider(videoAdProvider));

            if (!showedVideo)
            {
                // The fallback is tried only when the primary provider did not get as far as
                // ShowVideo, and only if it offers one.
                fallbackAdProvider = videoAdProvider.GetFallbackProvider();
                if (fallbackAdProvider != null)
                    yield return StartCoroutine(PlayProvider(fallbackAdProvider));
            }

            if (!showedVideo)
            {
                // wait for server response
                loaderPanel.Show();

                // This counts enabled providers that failed. For example, an enabled AdColony
                // provider with no fallback gives one VideoAdFailed event and count 1, so
                // VideoAdNoProviders is not sent. A NullVideoAdProvider is never enabled, so it
                // gives count 0 and sends VideoAdNoProviders.
                int totalAdProviders = 0;

                if (videoAdProvider.isEnabled)
                {
                    EventLogic.VideoAdFailed(videoAdProvider.name, placement.ToString());
                    ++totalAdProviders;
                }

                if (fallbackAdProvider != null && fallbackAdProvider.isEnabled)
                {
                    EventLogic.VideoAdFailed(fallbackAdProvider.name, placement.ToString());
                    ++totalAdProviders;
                }

                if(totalAdProviders == 0)
                    EventLogic.VideoAdNoProviders(placement.ToString());

                // Mark ad skipped
                yield return StartCoroutine(MarkAdSkipped(sourceConfig.adViewLimitId));
            }
            else
            {
                // Mark ad shown
                yield return StartCoroutine(MarkAdShown(sourceConfig.adViewLimitId));
            }
        }
        else
        {
            loaderPanel.Show();
            yield return StartCoroutine(MarkAdSkipped(sourceConfig.adViewLimitId));
        }

        // Runs after both the shown and the skipped paths, so the panel always gets its post-ad
        // step once a source config exists.
        if (videoAdPanel != null)
            yield return StartCoroutine(videoAdPanel.PostAdVideo());
    }

    /// <summary>
    /// Both markers return UpdateProgress's enumerator directly, so the caller's StartCoroutine
    /// drives it.
    /// </summary>
    private IEnumerator MarkAdShown(string adViewLimitId)
    {
        return UpdateProgress(AdViewLimitLogic.AdShownProgress(adViewLimitId));
    }

    private IEnumerator MarkAdSkipped(string adViewLimitId)
    {
        return UpdateProgress(AdViewLimitLogic.AdSkippedProgress(adViewLimitId));
    }

    /// <summary>
    /// Null story data means there is nothing to record. Each pair goes into the local
    /// storyProgress dictionary before its request is sent. Requests run one at a time, and each
    /// waits to finish before the next starts. Failure popups are suppressed, and each request
    /// command is destroyed after it completes.
    /// </summary>
    private IEnumerator UpdateProgress(Dictionary<string, string> storyData)
    {
        if (storyData == null)
            yield break;
        
        foreach(var kv in storyData)
        {
            ApplicationSession.Instance.activeUser.userResult.storyProgress[kv.Key] = kv.Value;

            var storyRequest = new UpdateStoryProgressRequest();
            storyRequest.args.key = kv.Key;
            storyRequest.args.value = kv.Value;

            var erc = ExecuteRequestCommand.Create(this, storyRequest, "Saving Ad Data");
            erc.shouldShowFailure = (Request arg) => false;
            yield return StartCoroutine(erc.RunAndWait());
            erc.Destroy();
        }
    }

    /// <summary>
    /// This uses the same lookup and view-limit gate as RunInternal, so preloading happens only
    /// when a run would try to play. It builds its own provider instance just to call PrepareVideo.
    /// </summary>
    public static void Prepare(InterstitialAdVideoPlacement placement)
    {
        var targetingData = AdLogic.GetTargetingData();
        var sourceConfig = AdLogic.FindPlacementSource(placement, targetingData);
        
        if (sourceConfig == null || !AdViewLimitLogic.ShouldShowAd(sourceConfig.adViewLimitId))
            return;

        IVideoAdProvider videoAdProvider = CreateVideoAdProvider(sourceConfig.provider);
        videoAdProvider.PrepareVideo();
    }

    /// <summary>
    /// In the editor, any provider other than None becomes an EditorVideoProvider named after the
    /// enum value. None and any unmatched value fall through to NullVideoAdProvider. The string
    /// arguments are contexts: AdColony expands its context into a zone name, and Chartboost turns
    /// it into a location.
    /// </summary>
    private static IVideoAdProvider CreateVideoAdProvider(VideoAdProvider videoAdProvider)
    {
        if(Application.isEditor && videoAdProvider != VideoAdProvider.None)
            return new EditorVideoProvider(videoAdProvider.ToString());

        switch(videoAdProvider)
        {
            case VideoAdProvider.None:
                break;
            case VideoAdProvider.AdColony:
                return new AdColonyVideoAdProvider("LoadGame");
            case VideoAdProvider.Chartboost:
                return new ChartboostVideoAdProvider("Level Start");
        }

        return new NullVideoAdProvider();
    }

    /// <summary>
    /// The pre-ad step runs even if the provider never becomes ready. If the provider is still not
    /// ready after waiting, this returns with showedVideo unchanged, which sends RunInternal to the
    /// fallback or failure path.
    /// </summary>
    private IEnumerator PlayProvider(IVideoAdProvider videoAdProvider)
    {
        MusicCommand.Instance.StopMusic(1.25f);

        if (videoAdPanel != null)
            yield return StartCoroutine(videoAdPanel.PreAdVideo());

        // Spam video request
        videoAdProvider.PrepareVideo();

        // Wait for video ready
        if (!videoAdProvider.IsVideoReady)
            yield return StartCoroutine(videoAdProvider.WaitForVideoRequest());

        // Play Video
        if (videoAdProvider.IsVideoReady)
        {
            EventLogic.VideoAdStarted(videoAdProvider.name, placement.ToString());

            if (videoAdPanel != null)
                videoAdPanel.ShowGoldMessage();
            loaderPanel.Show();

            yield return StartCoroutine(videoAdProvider.ShowVideo());

            // This is set whenever ShowVideo's coroutine finishes, with no check of how the video
            // ended.
            showedVideo = true;

            EventLogic.VideoAdCompleted(videoAdProvider.name, placement.ToString());
        }
    }

    #region IVideoAdProvider

    /// <summary>
    /// This is the contract RunInternal and PlayProvider rely on. PrepareVideo starts loading,
    /// IsVideoReady is polled after WaitForVideoRequest, and isEnabled only feeds the failure
    /// events.
    /// </summary>
    private interface IVideoAdProvider
    {
        bool isEnabled { get; }
        bool IsVideoReady { get; }
        string name { get; }

        void PrepareVideo();
        IEnumerator WaitForVideoRequest();
        IEnumerator ShowVideo();
        IVideoAdProvider GetFallbackProvider();
    }

    /// <summary>
    /// The zone name is resolved once, in the constructor, by expanding the context with the
    /// current targeting data. Every call then delegates to the AdColony manager for that zone.
    /// </summary>
    private class AdColonyVideoAdProvider : IVideoAdProvider
    {
        private string zoneName;

        public AdColonyVideoAdProvider(string context)
        {
            zoneName = StringTable.Expand(context, AdLogic.GetTargetingData());
        }

        public bool isEnabled { get { return TorrifenAdColonyManager.isEnabled; } }
        public bool IsVideoReady { get { return TorrifenAdColonyManager.instance.IsVideoReady(zoneName); } }
        public string name { get { return "AdColony"; } }

        public void PrepareVideo()
        {
            TorrifenAdColonyManager.instance.PrepareVideo(zoneName);
        }

        public IEnumerator WaitForVideoRequest()
        {
            return TorrifenAdColonyManager.instance.WaitForVideoRequest(zoneName);
        }

        public IEnumerator ShowVideo()
        {
            return TorrifenAdColonyManager.instance.ShowVideo(zoneName);
        }

        public IVideoAdProvider GetFallbackProvider()
        {
            return null;
        }
    }

    /// <summary>
    /// This provider is never enabled and never ready, so PlayProvider plays nothing through it and
    /// RunInternal counts it as no provider.
    /// </summary>
    private class NullVideoAdProvider : IVideoAdProvider
    {
        public bool isEnabled { get { return false; } }
        public bool IsVideoReady { get { return false; } }
        public string name { get { return "NullVideoProvider"; } }

        public void PrepareVideo() { }
        public IEnumerator WaitForVideoRequest() { yield break; }
        public IEnumerator ShowVideo() { yield break; }
        public IEnumerator WaitForFallbackRequest() { yield break; }

        public IVideoAdProvider GetFallbackProvider()
        {
            return null;
        }
    }

    /// <summary>
    /// This provider is always ready, so PlayProvider goes straight to ShowVideo. It counts as
    /// enabled only when running in the editor.
    /// </summary>
    private class EditorVideoProvider : IVideoAdProvider
    {
        private string providerName;

        public EditorVideoProvider(string providerName)
        {
            this.providerName = providerName;
        }

        public string name { get { return string.IsNullOrEmpty(providerName) ? "EditorNullVideoProvider" : "Editor" + providerName; } }
        public bool isEnabled { get { return Application.isEditor; } }
        public bool IsVideoReady { get { return true; } }

        public void PrepareVideo() { }
        public IEnumerator WaitForVideoRequest() { yield break; }
        public IEnumerator WaitForFallbackRequest() { yield break; }

        /// <summary>
        /// Shows a dialog naming the provider for five seconds, then destroys it whatever the user
        /// pressed, so the run continues as if a video played.
        /// </summary>
        public IEnumerator ShowVideo()
        {
            var panel = ErrorDialogPanel.Create();
            panel.Init("Video Ad Placeholder", providerName, new string[] { "CLOSE" });
            yield return new WaitForSeconds(5);
            panel.Destroy();
        }

        public IVideoAdProvider GetFallbackProvider()
        {
            return null;
        }
    }

    /// <summary>
    /// The Chartboost location is built once from the context name, and every call delegates to the
    /// Chartboost manager for that location.
    /// </summary>
    private class ChartboostVideoAdProvider : IVideoAdProvider
    {
        private ChartboostSDK.CBLocation location;

        public ChartboostVideoAdProvider(string context)
        {
            location = ChartboostSDK.CBLocation.locationFromName(context);
        }

        public bool isEnabled { get { return TorrifenChartboostManager.isEnabled; } }
        public bool IsVideoReady { get { return TorrifenChartboostManager.instance.IsVideoReady(location); } }
        public string name { get { return "Chartboost"; } }

        public void PrepareVideo()
        {
            TorrifenChartboostManager.instance.PrepareVideo(location);
        }

        public IEnumerator WaitForVideoRequest()
        {
            return TorrifenChartboostManager.instance.WaitForVideoRequest(location);
        }

        public IEnumerator ShowVideo()
        {
            return TorrifenChartboostManager.instance.ShowVideo(location);
        }

        public IVideoAdProvider GetFallbackProvider()
        {
            return null;
        }
    }

    #endregion IVideoAdProvider
}
