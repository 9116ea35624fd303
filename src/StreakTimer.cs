/*
 * Shows the league member's win streak countdown and count. Start sets visibility instantly from
 * the current streak state and starts a coroutine that refreshes once a second. That refresh fades
 * the timer in or out as a streak becomes active or ends. ShowTimer separately slides the timer in
 * or out, and both paths skip the tween when the state is unchanged.
 */
using System;
using System.Collections;
using UnityEngine;

public class StreakTimer : MonoBehaviour
{	
	public Action OnTimerExpired = delegate { };

	public UILabel timerLabel;
	public UILabel streakCountLabel;
	public UIPlayTween playTween;
	public int positionTweenGroup = 81;
	public int alphaTweenGroup = 82;
	public int alphaInstantTweenGroup = 83;

	/// <summary>
	/// timerVisible tracks the alpha tween and timerEnabled the position tween, so each tween plays
	/// only on a change. timerEnabled starts false, so a first ShowTimer(false) does nothing.
	/// </summary>
	bool timerVisible;
	bool timerEnabled;
	Coroutine timerRoutine;

	void Start()
	{
		bool isActive = ApplicationLogic.IsWinStreakActive;
		ForceTimerVisibility(isActive);
		if(isActive)
		{
			streakCountLabel.text = ApplicationSession.Instance.leagueMember.winStreakCount.ToString();
		}

		StartCoroutine(RunTimer());
	}
	
	public void ShowTimer(bool show)
	{
		if(timerEnabled == show) return;
		
		playTween.tweenGroup = positionTweenGroup;
		playTween.Play(show);
		timerEnabled = show;
	}
	
	void TimerVisibility(bool visible)
	{
		if(timerVisible == visible) return;
		
		playTween.tweenGroup = alphaTweenGroup;
		playTween.Play(visible);
		timerVisible = visible;
	}
	
	/// <summary>
	/// Sets the flag without comparing, so the first UpdateTimer fades only if the state differs
	/// from the one at Start.
	/// </summary>
	void ForceTimerVisibility(bool visible)
	{
		playTween.tweenGroup = alphaInstantTweenGroup;
		playTween.Play(visible);
		timerVisible = visible;
	}

	IEnumerator RunTimer()
	{
		while (true) {
			UpdateTimer ();
			yield return new WaitForSeconds (1);
		}
	}

	void UpdateTimer()
	{
		var leagueMember = ApplicationSession.Instance.leagueMember;
		// A missing league member counts as no streak, which hides the timer.
		var isActive = leagueMember != null && leagueMember.IsStreakActive;
		TimerVisibility(isActive);

		if (isActive)
		{
			// Minutes include hours, so 1 h 5 m 9 s left shows as 65:09 if TimeString pads to two
			// digits.
			TimeSpan time = TimeHelper.RemainingTimeSpan(leagueMember.WinStreakExpiresOn);
			timerLabel.text = (int)time.TotalMinutes + ":" + TimeHelper.TimeString(time.Seconds);
			streakCountLabel.text = leagueMember.winStreakCount.ToString();
		}
	}
}
