/*
 * Shows base runners on a simulated game view using a pool of four BaseRunner objects created in
 * Awake. An inactive GameObject marks a free slot: AllocateBaseRunner takes one and
 * ReleaseBaseRunner hands it back. ResumeGame rebuilds the batter and the runners from GameLogic.
 * After each play, ShowPlayResults (animated) or ShowPlayResultsImmediately moves each active
 * runner to the base that GetRunnerAction derives from the PlaySummary, and frees runners that
 * scored or were out. SetSimSpeed sets the tween time each base step uses; until it is called that
 * time is zero.
 */
using Baseball.DAO.Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameSimulationBaseRunning : MonoBehaviour
{
	public GameObject baseRunnerPrefab;
	public GameObject baseRunnerRoot;
	public TweenTransform homeToFirst;
	public TweenTransform firstToSecond;
	public TweenTransform secondToThird;
	public TweenTransform thirdToHome;

    /// <summary>
    /// Duration of the homeToFirst tween as set in the scene, used as the base for speed scaling.
    /// </summary>
    private float initialRunnerTweenTime;
    private float baseRunningTweenTime;
	private List<BaseRunner> baseRunners = new List<BaseRunner>();

	private List<TweenTransform> allTweens;

	public void Awake() {
		// Built before CreateBaseRunners so that each runner is initialised with the list of all
		// four path tweens.
		allTweens = new List<TweenTransform>() { homeToFirst, firstToSecond, secondToThird, thirdToHome };
		initialRunnerTweenTime = homeToFirst.duration;
		CreateBaseRunners();
	}

	private void CreateBaseRunners() {
		// Four runners cover the batter plus three bases. Each starts inactive, which marks it as
		// free.
		for (int i = 0; i < 4; ++i) {
			GameObject go = NGUITools.AddChild(baseRunnerRoot, baseRunnerPrefab);
			BaseRunner br = go.GetComponent<BaseRunner>();
			br.Init(allTweens);
			go.SetActive(false);
			baseRunners.Add(br);
		}
	}

	public void ResumeGame() {
		SetBatter(GameLogic.CurrentBatter);
		SetRunners();
	}

	public void SetSimSpeed(int newSpeed) {
		// Fast will move bases at the file duration
		// Faster will move bases quicker
		int numSpeeds = Enum.GetValues(typeof(GameSession.SimSpeeds)).Length;
        // Higher speeds give shorter steps. With 3 speeds and a 0.6 s tween, speed 1 gives 0.6/3*3
        // = 0.6 s and speed 3 gives 0.2 s, before the global multiplier is applied.
        baseRunningTweenTime = (initialRunnerTweenTime / numSpeeds) * ((numSpeeds+1) - newSpeed);
        baseRunningTweenTime *= ApplicationLogic.SimSpeedMultiplier;
	}

	public void Clear()
	{
		foreach(BaseRunner br in baseRunners) {
			if (br.gameObject.activeSelf) {
				ReleaseBaseRunner(br);
			}
		}
	}
	
	public void SetBatter(GamePlayer player)
	{
        // Reuses the runner already at bat if there is one, so a new batter replaces it rather
        // than taking another slot.
        BaseRunner br = FindByBase( BaseRunner.Base.AtBat );		
        if (br == null)
        {
            br = AllocateBaseRunner();
		    br.SetBase( BaseRunner.Base.AtBat );       
        }
        
        br.SetPlayer(player);		
	}

	/**
	 * When the server determines a batter has actually become a pitcher for
	 * a defensive change (or back), the batter needs to change in the base runner component.
	 */
	public void UpdatePlayers()
	{
		List<GamePlayer> runners = GameLogic.GetCurrentBatterRunners();
		foreach(BaseRunner br in baseRunners) {
			if (!br.gameObject.activeSelf) {
				continue;
			}
			
			// Only base values below Home are used as indexes into the runners list.
			if (br.currentBase >= BaseRunner.Base.Home) {
				// base runners shouldn't be on Home
				Debug.LogWarning("Ignoring active base runner with unexpected currentBase: " +  br.currentBase);
				continue;
			}
			
			GamePlayer runnerPlayer = runners[(int)br.currentBase];
			
			if (runnerPlayer == null) {
				// base runners should only be active if they have a runner at that location
				Debug.LogWarning("Ignoring base runner without player on base: " + br.currentBase);
				continue;
			}
			
			// Swaps the player only when the id on that base has changed.
			if (br.playerId != runnerPlayer.id) {
				// set the player id
				br.SetPlayer(runnerPlayer);
			}
		}
	}
	
	/// <summary>
	/// Coroutine. Runners whose target base differs from their current base are animated in
	/// parallel. Runners that are out without moving are released only after every animation has
	/// finished.
	/// </summary>
	public IEnumerator ShowPlayResults(PlaySummary play)
	{
		var runnersMadeOut = new List<BaseRunner>();
		int activeRunners = 0;
		foreach (var br in baseRunners) {
			if (br.gameObject.activeSelf) {
				RunnerAction action = GetRunnerAction(play, br.playerId, br.currentBase);
				
				if (action.targetBase != br.currentBase) {
					activeRunners++;
					// The lambda captures the local counter, so each finished AdvanceRunner lowers
					// the same count that the loop below polls.
					StartCoroutine(AdvanceRunner(br, action, () => --activeRunners));
				} else if (action.madeOut) {
					runnersMadeOut.Add(br);
				}
			}
		}
		
		// Wait until all active advancements are complete
		while (activeRunners > 0) {
			yield return null;
		}
		
		foreach (var br in runnersMadeOut) {
			ReleaseBaseRunner(br);
		}
	}

	/// <summary>
	/// Gives the same end state as ShowPlayResults without animation: runners jump straight to
	/// their target, and those that are out or scored are freed.
	/// </summary>
	public void ShowPlayResultsImmediately(PlaySummary play)
	{
		foreach (BaseRunner br in baseRunners) {
			if (br.gameObject.activeSelf) {
				RunnerAction action = GetRunnerAction(play, br.playerId, br.currentBase);
				
				if (action.madeOut || action.targetBase == BaseRunner.Base.Home) {
					ReleaseBaseRunner(br);
				} else {
					br.SetBase(action.targetBase);
				}
			}
		}
	}

	/// <summary>
	/// Places runners on first, second and third from the current inning, skipping empty bases.
	/// </summary>
	private void SetRunners()
	{
		Baseball.DAO.Game.Inning currentInning = GameLogic.CurrentInning;
		var battingTeam = GameLogic.BattingTeam;

		if (currentInning.onFirst != null) {
			SetBatter(GameLogic.GetPlayerOnTeam(battingTeam, currentInning.onFirst.playerId), BaseRunner.Base.First);
		}
		if (currentInning.onSecond != null) {
			SetBatter(GameLogic.GetPlayerOnTeam(battingTeam, currentInning.onSecond.playerId), BaseRunner.Base.Second);
		}
		if (currentInning.onThird != null) {
			SetBatter(GameLogic.GetPlayerOnTeam(battingTeam, currentInning.onThird.playerId), BaseRunner.Base.Third);
		}
	}

	public void SetBatter(GamePlayer player, BaseRunner.Base currentBase)
	{
		BaseRunner br = FindByBase( currentBase );
		if (br == null) {
			br = AllocateBaseRunner();
			br.SetBase (currentBase);
		}
		
		br.SetPlayer(player);
	}
	
	/// <summary>
	/// Decides where one runner ends up, checked in this order. A batter whose plate appearance
	/// continues stays at bat. A player listed on first, second or third goes there. A scorer goes
	/// Home. A runner caught stealing advances one base and is out. Anyone else is out where they
	/// stand. For example, a runner on first who is caught stealing gets target Second with madeOut
	/// true.
	/// </summary>
	private RunnerAction GetRunnerAction(PlaySummary play, long playerId, BaseRunner.Base currentBase)
	{
		if (currentBase == BaseRunner.Base.AtBat && !play.endsPlateAppearance) {
			return new RunnerAction(BaseRunner.Base.AtBat, false);
		}
		
		if (play.playerOnFirst != null && play.playerOnFirst.playerId == playerId) {
			return new RunnerAction(BaseRunner.Base.First, false);
		}
		if (play.playerOnSecond != null && play.playerOnSecond.playerId == playerId) {
			return new RunnerAction(BaseRunner.Base.Second, false);
		}
		if (play.playerOnThird != null && play.playerOnThird.playerId == playerId) {
			return new RunnerAction(BaseRunner.Base.Third, false);
		}
		
		if (play.runnersScoring.Contains(playerId)) {
			return new RunnerAction(BaseRunner.Base.Home, false);
		}
		
		if (play.runnersCaughtStealing.Contains(playerId)) {
			return new RunnerAction(currentBase + 1, true);
		}

		return new RunnerAction(currentBase, true);
	}
	
	/// <summary>
	/// Returns the first inactive runner, now activated, or null with an error logged when all four
	/// are in use.
	/// </summary>
	private BaseRunner AllocateBaseRunner()
	{
		BaseRunner br = baseRunners.Find(m => !m.gameObject.activeSelf);
		if (br != null) {
			br.gameObject.SetActive(true);
		} else {
			Debug.LogError("Unable to allocate base runner.");
		}
		return br;
	}
	
	private void ReleaseBaseRunner(BaseRunner br)
	{
		br.gameObject.SetActive(false);
	}
	
	private BaseRunner FindByPlayerId(long playerId)
	{
		return baseRunners.Find(br => br.gameObject.activeSelf && br.playerId == playerId);
	}
	
	private BaseRunner FindByBase(BaseRunner.Base b)
	{
		return baseRunners.Find(br => br.gameObject.activeSelf && br.currentBase == b);
	}
	
	private IEnumerator AdvanceRunner(BaseRunner br, RunnerAction action, System.Action onComplete)
	{
        // Steps one base at a time and waits for each tween, so a runner going from first to home
        // plays three steps.
        while (br.currentBase < action.targetBase) {
            yield return StartCoroutine(br.RunToNextBase(baseRunningTweenTime));
		}
		
		// Runners that scored or were caught stealing leave the field after reaching their target.
		if (action.madeOut || action.targetBase == BaseRunner.Base.Home) {
			ReleaseBaseRunner(br);
		}
		
		// Called last, so the waiting ShowPlayResults sees the runner already released.
		onComplete();
	}
	
	/// <summary>
	/// Holds the target base and the out flag for one runner, as built by GetRunnerAction.
	/// </summary>
	private class RunnerAction
	{
		public BaseRunner.Base targetBase;
		public bool madeOut;
		
		public RunnerAction(BaseRunner.Base targetBase, bool madeOut)
		{
			this.targetBase = targetBase;
			this.madeOut = madeOut;
		}
	}
}
