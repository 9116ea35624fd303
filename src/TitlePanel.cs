/*
 * Title and loading screen that shows the start button, a loading progress bar with a download
 * size, a rotating "updating content" message, and a final fade-out. FadeOut waits on two flags
 * set from outside. OnFinishedLogoFlow sets the first and records when load timing starts;
 * OnFinishedFadeOut sets the second after the fade tween. The progress bar appears only through a
 * delayed coroutine that the first SetLoadProgress call starts, and FadeOut stops that coroutine
 * if it is still pending.
 */
#pragma warning disable 0414

using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Beebyte.Obfuscator;

public class TitlePanel : BasePanel
{
	#region Public Scene References

	// stuff in here is intended to be public
	// if you need to add a reference through the editor, do it here
	// if you need a public getter/setter or member function, do it at the very bottom

	public UITweener fadeOutTween;
	public UIButton clickButton;
	public GameObject loadingDots;
	public GameObject bundleLoading;
	public UILabel downloadCurrent;
	public UILabel downloadTotal;
	public UIProgressBar progressBar;

	# region AssetLoading Message

	[Header("AssetLoading Message")]
	public GameObject loaderMessage;
	public UILabel assetLoadingHeader;
	public UILabel assetLoadingMessage;

	/// <summary>
	/// This is the minimum time, in seconds, between the end of the logo flow and the start of the
	/// fade-out.
	/// </summary>
	public float delayBeforeFadeOut = 1.5f;
	public float messageDuration = 2f;

	#endregion
	#endregion

	#region Private Data

	private float loadBeginTime;

	private bool hasFinishedLogoFlow = false;
	private bool hasFinishedFadeOut = false;

	private Coroutine showProgressBar;
	private Coroutine updatingContentMessage;

	#endregion

	#region Public Interface

	public static TitlePanel Create()
	{
		TitlePanel panel = PanelHelper.Create<TitlePanel>("TitlePanel", UIRoot.Scaling.ConstrainedOnMobiles);

		return panel;
	}
	#endregion

	/// <summary>
	/// Instantiates the click listener. Details to be set in Awake()
	/// </summary>
	/// <returns>The click listener.</returns>
	public ClickListener CreateClickListener()
	{
		ClickListener c = new ClickListener();
		c.Attach(clickButton);
		return c;
	}

	public void ShowStart()
	{
		clickButton.gameObject.SetActive(true);
	}

	public void HideStart()
	{
		clickButton.gameObject.SetActive(false);
	}

	public IEnumerator FadeOut()
	{
		if (showProgressBar != null)
		{
			// Stopping the pending reveal keeps the bar from switching on during the fade.
			StopCoroutine(showProgressBar);
		}

		while (hasFinishedLogoFlow == false)
		{
			yield return null;
		}

		var minLoadTime = loadBeginTime + delayBeforeFadeOut;

		// For example, if the logo flow ended at 10.0 s, a delay of 1.5 gives 11.5; at 10.4 s this
		// waits 1.1 s, and past 11.5 it starts at once.
		var delay = minLoadTime - Time.time;

		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		Debug.Log(string.Format("FadeOut: Begin Tween: {0} {1}", Time.time, Time.realtimeSinceStartup));

		fadeOutTween.PlayForward();

		// This blocks until OnFinishedFadeOut is called; if nothing calls it, the coroutine never
		// ends.
		while (hasFinishedFadeOut == false)
		{
			yield return null;
		}

		Debug.Log(string.Format("FadeOut: Done Tween: {0} {1}", Time.time, Time.realtimeSinceStartup));
	}

	public IEnumerator WaitForLogoFlow()
	{
		while (hasFinishedLogoFlow == false)
		{
			yield return null;
		}
	}

	public void OnFinishedLogoFlow()
	{
		loadBeginTime = Time.time;
		hasFinishedLogoFlow = true;
	}

	public void OnFinishedFadeOut()
	{
		Debug.Log (string.Format ("FadeOut: OnFinishedFadeOut: {0} {1}", Time.time, Time.realtimeSinceStartup));
		hasFinishedFadeOut = true;
	}

	public void SetLoadProgress(float progress)
	{
		if (showProgressBar == null)
		{
			showProgressBar = StartCoroutine(ShowProgressBar());
		}

		// The value is clamped at 0.95, so 1.0 shows as 95% and the bar never reads full from this
		// call.
		progressBar.value = Mathf.Clamp(progress, 0f, 0.95f);
	}

	public void SetAbsoluteLoadProgress(float progress, float total)
	{
		float totalMb = total  * 0.000001f;
		// Values are scaled by one millionth, so 2,500,000 gives "2.5"; totals of 100,000 or less
		// leave the display unchanged.
		if (totalMb <= 0.1f) { return; }

		progressBar.gameObject.SetActive(true);
		bundleLoading.SetActive(true);

		float currentMb = progress  * 0.000001f;
		downloadCurrent.text = string.Format("{0:F1}", currentMb);
		downloadTotal.text = string.Format("{0:F1}", totalMb);
	}

	public void StartUpdatingContentMessage()
	{
		updatingContentMessage = StartCoroutine(_ShowUpdatingContentMessage());
	}

	public void StopUpdatingContentMessage()
	{
		if (updatingContentMessage != null)
		{
			StopCoroutine(updatingContentMessage);
		}

		// Only the message text is disabled; loaderMessage and its header stay active.
		assetLoadingMessage.enabled = false;
	}

	public IEnumerator _ShowUpdatingContentMessage()
	{
		yield return new WaitForSeconds(0.5f);
		loaderMessage.SetActive(true);
		UpdateLoadingHeader(StringTable.GetExpandedString("loading.updatingContent"));

		while (true)
		{
			// Each pass reshuffles a copy of the sequence, so the order varies between passes
			// while each message appears once per pass.
			List<string> scrambledSequence = new List<string>(ListHelper.Shuffle(LoadingMessageConfig.MessageSequence));
			foreach (string arbitraryMessage in scrambledSequence)
			{
				assetLoadingMessage.text = arbitraryMessage;
				yield return new WaitForSeconds(messageDuration);
			}

			// Yielding once per pass keeps an empty sequence from spinning forever inside one
			// frame.
			yield return null;
		}
	}

	public void UpdateLoadingHeader(string text)
	{
		assetLoadingHeader.text = text;
	}

	IEnumerator ShowProgressBar()
	{
		// There is a half-second delay before the loading dots are swapped for the bar.
		yield return new WaitForSeconds(0.5f);

		loadingDots.SetActive(false);
		progressBar.gameObject.SetActive(true);
	}
}
