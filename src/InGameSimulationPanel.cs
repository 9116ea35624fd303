/*
 * Drives the in-game simulation panel, which shows both lineups, the box score, the current
 * pitcher, the home-run meter, skill procs and outcome banners while a game plays out. A caller
 * creates the panel, calls Init once, and then runs the coroutines for each play in order:
 * PreparePlay, IntroduceBatter, then ShowPlayResults with that play's summary. The panel tracks
 * the displayed half-inning in currentFrame and the batter being shown in batterEntry, and both
 * carry over from one play to the next. Most waits are skipped when the user's sim speed is
 * ludicrous, and the pause length between steps comes from SetSpeed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Game;
using Baseball.DAO.Results;

public class InGameSimulationPanel : BasePanel
{
	/// <summary>
	/// Starts as an empty delegate, so it can be invoked on every side change without a null check.
	/// </summary>
	public System.Action OnTeamChange = () => {};

	public GameObject awayTeamInfo;
	public GameObject homeTeamInfo;
	public GameObject lineupEntryPrefab;
	public GameObject hrMeterElements;
	public GameObject pauseOverlay;

	[Header("Simulation Outcomes")]
	public GameObject simOutcomesRoot;
	public SimulationOutcomes simOutcomesHome;
	public SimulationOutcomes simOutcomesAway;
	public SimulationOutcomeRuns simOutcomeRunsHome;
	public SimulationOutcomeRuns simOutcomeRunsAway;
	/// <summary>
	/// When runs score, this makes the play's own outcome banner block until it finishes, so it
	/// does not overlap the runs-scored banner.
	/// </summary>
	public bool alwaysPauseBeforeRunsScored = true;
	public bool alwaysPauseAfterRunsScored = true;
	
	[System.Serializable]
	public class SimulationOutcomes
	{
		public GameObject simOutcomeSingle;
		public GameObject simOutcomeDouble;
		public GameObject simOutcomeTriple;
		public GameObject simOutcomeHomeRun;
		public GameObject simOutcomeGrandSlam;
		public GameObject simOutcomeFieldingOut;
		public GameObject simOutcomeStrikeOut;
		public GameObject simOutcomeDoublePlay;
		public GameObject simOutcomeTriplePlay;
		public GameObject simOutcomeSacrificeFly;
		public GameObject simOutcomeError;
		public GameObject simOutcomeWalk;
		public GameObject simOutcomeBunt;
		public GameObject simOutcomeWildPitch;
		public GameObject simOutcomeBaseStolen;
		public GameObject simOutcomeCaughtStealing;
	}

	[System.Serializable]
	public class SimulationOutcomeRuns
	{
		public GameObject simOutcome1Run;
		public GameObject simOutcome2Runs;
		public GameObject simOutcome3Runs;
		public GameObject simOutcome4Runs;
	}

	public UILabel homeTeamLocation;
	public UILabel homeTeamName;
	public TeamLogoTexture homeTeamLogo;
	public TeamLogoTexture homeTeamOversizedLogo;
	public UIGrid homeLineupGrid;
	public UILabel awayTeamLocation;
	public UILabel awayTeamName;
	public TeamLogoTexture awayTeamLogo;
	public TeamLogoTexture awayTeamOversizedLogo;
	public UIGrid awayLineupGrid;

	public UILabel upToBat;

	public UISprite boxOut1;
	public UISprite boxOut2;
	public UISprite boxTopHalf;
	public UILabel boxAwayRuns;
	public UILabel boxAwayHits;
	public UILabel boxAwayError;
	public UILabel boxHomeRuns;
	public UILabel boxHomeHits;
	public UILabel boxHomeError;
	public UILabel boxInning;
	public UISprite boxInningFrame;
	public UILabel boxAwayTeamName;
	public UILabel boxHomeTeamName;

	[Header("Pitcher")]
	public UILabel pitcherName;
	public UILabel pitchesThrown;
	public UILabel strikeOuts;
	public UISprite rankSprite;
	public PlayerCardTexture playerCardTexture;
	public Color fatigueNormalColor = ColorHelper.colorBlindGreen;
	public Color fatigueMediumColor = Color.yellow;
	public Color fatigueBadColor = ColorHelper.colorBlindRed;

	[Header("HomerunMeter")]
	public UIProgressBar homerunMeter;
	public UISprite meterSprite;
	public UISprite glowSprite;

	[Header("Skills")]
	public GameObject battingProcPrefab;
	public GameObject fieldingProcPrefab;
	public GameObject skillsEntry;
	public GameObject skillsSection;
	public GameObject battingProcLocator;
	public GameObject fieldingProcLocator;
	public SkillProc battingSkillProc;
	public SkillProc fieldingSkillProc;
	public UITable skillsTable;

	[Space(10)]
	public float inBetweenTweenTime = 3.0f;
	public TweenPosition positionTween;

	public int homeRunMeterFullTweenGroup = 2009;
	public int homeRunMeterFullLoopTweenGroup = 2010;
	public int strongWillProcPitchingTweenGroup = 403;
	public int goldenGloveProcPitchingTweenGroup = 503;
	public TweenAlpha homeRunMeterGlowTween;
	public TweenScale homeRunMeterPulseTween;
	public UIPlayTween playTween;

	public InGameSimulationBaseRunning baseRunning;

	List<InGameLineupPlayerEntry> homeLineupEntries = new List<InGameLineupPlayerEntry> ();
	List<InGameLineupPlayerEntry> awayLineupEntries = new List<InGameLineupPlayerEntry> ();
	/// <summary>
	/// Null between plate appearances. IntroduceBatter fills it, and ShowPlayResults clears it once
	/// the plate appearance or the half-inning ends.
	/// </summary>
	InGameLineupPlayerEntry batterEntry = null;
	InGameLineupPlayerEntry pausedEnty;

	/// <summary>
	/// The half-inning the panel currently shows. It starts as the enum default, and PreparePlay
	/// compares it with the live inning to detect a side change.
	/// </summary>
	InningFrame currentFrame;
	/// <summary>
	/// Count of skill procs still animating, shared by every proc coroutine that ShowProcs starts.
	/// Each finished proc decrements it.
	/// </summary>
	int totalProcs;

	/// <summary>
	/// SetSpeed runs before Init, so at that point the lineup lists are still empty and only the
	/// wait time and base-running speed are set.
	/// </summary>
	public static InGameSimulationPanel Create() {
		var panel = PanelHelper.Create<InGameSimulationPanel> ("InGameSimulationPanel", UIRoot.Scaling.ConstrainedOnMobiles);
		panel.SetSpeed((int) UserLogic.GetSimSpeed());
		return panel;
	}

	/// <summary>
	/// Builds both lineups and the static displays first. A resumed game then restores the inning,
	/// the meter and the runners from saved state instead of starting fresh.
	/// </summary>
	public void Init() {
		InitHomeTeam ();
		InitAwayTeam ();
		UpdateBoxScore ();
		UpdatePitcher ();
		InitPitcherSkillsAtStartOfGame ();
		if (ApplicationLogic.IsGameResumeAvailable) {
			UpdateInning (GameLogic.CurrentInning);
			UpdateHomeRunMeter (GameLogic.CurrentGame.interactiveState.homerunMeterPoints);
			baseRunning.ResumeGame ();
		}
	}

	/// <summary>
	/// Clears the base runners before UpdatePlayers when the half-inning has changed. Both checks
	/// compare against the old currentFrame, because only UpdateInningWithTransition updates it.
	/// </summary>
	public IEnumerator PreparePlay() {
		Inning inning = GameLogic.CurrentInning;
		if (inning.frame != currentFrame) {
			baseRunning.Clear ();
		}
		UpdatePlayers ();
		if (inning.frame != currentFrame) {
			yield return StartCoroutine(UpdateInningWithTransition(inning));

			if (!UserLogic.IsLudicrous)
				yield return new WaitForSeconds (inBetweenTweenTime);
		}
	}

	/// <summary>
	/// Looks up and fades in the batter only when no batter is shown, so repeated plays in one
	/// plate appearance skip the intro. In the top frame the away team bats, so the away lineup is
	/// searched.
	/// </summary>
	public IEnumerator IntroduceBatter() {
		Inning inning = GameLogic.CurrentInning;
		if (batterEntry == null) {
			List<InGameLineupPlayerEntry> lineupEntries = inning.frame == InningFrame.Top ?
				awayLineupEntries : homeLineupEntries;
			batterEntry = lineupEntries.Find (e => {return e.Player.id == inning.batter.playerId;});
			baseRunning.SetBatter (GameLogic.CurrentBatter);

			if (!UserLogic.IsLudicrous)
				yield return StartCoroutine(WaitForTask(batterEntry, InGameLineupPlayerEntry.Task.FadeIn));
		}

		if (!UserLogic.IsLudicrous)
			yield return new WaitForSeconds (inBetweenTweenTime);
	}

	/// <summary>
	/// Runs one play's presentation in a fixed order: batter outcome, outcome banner, runner
	/// labels, base running, procs, runs banner, then the scoreboard. The order matters because the
	/// box score and meter change only after the animations that lead up to them.
	/// </summary>
	public IEnumerator ShowPlayResults(PlaySummary play, bool isArcade) {
		// Without braces the arcade check guards only the sound call on the next line.
		if (!isArcade)
		AudioLogic.PlayStandardPlayerSound(play.displayPitchOutcome, play.inningFrame == InningFrame.Bottom);

		if (play.endsPlateAppearance) {
			batterEntry.SetData(play);
			yield return StartCoroutine(WaitForTask(batterEntry, InGameLineupPlayerEntry.Task.ShowOutcome));
		}

		// This check also guards only the next statement, the outcome banner.
		if (!isArcade)
		yield return StartCoroutine (ShowSimOutcome (play));

		// Runner labels are set before base running animates, so runners who are put out already
		// show why.
		OverrideRunnersOutcome(play);

		if (!UserLogic.IsLudicrous)
			yield return StartCoroutine(baseRunning.ShowPlayResults(play));
		else
			ShowPlayResultsImmediately(play);

		if (play.HasProcs ()) {
			GameLogic.ProcessInspiration(play);
			yield return StartCoroutine (ShowProcs (play));
		}
		if (play.runnersScoring.Count > 0) {
			if (play.inningFrame == InningFrame.Top)
				AudioResourcePlayer.Instance.PlaySound3D("crowdMoan", -1, Camera.main.transform.position, true);
			else
				AudioResourcePlayer.Instance.PlaySound3D("crowdCheerLight", -1, Camera.main.transform.position, true);
			yield return StartCoroutine (ShowRunsScoredOutcome (play));
		}
		SetOuts (play.outCount);
		UpdateBoxScore (play);
		UpdatePitcher (play);
		UpdateHomeRunMeter (play.homerunMeterValue);

		if (!UserLogic.IsLudicrous)
			yield return new WaitForSeconds (inBetweenTweenTime);

		// Three outs also end the batter's display even when the plate appearance itself did not
		// end, for example when a runner is caught stealing.
		if (play.outCount == 3 || play.endsPlateAppearance) {
			yield return StartCoroutine(WaitForTask(batterEntry, InGameLineupPlayerEntry.Task.FadeOut));
			batterEntry = null;
		}
		if (play.outCount == 3) {
			if (!UserLogic.IsLudicrous)
				yield return new WaitForSeconds (1.0f);

			// After the third out the skills list is rebuilt from the team that was batting, which
			// fields next. Waiting one frame between clear and rebuild lets the destroyed entries
			// leave the table before Reposition.
			ClearPitcherSkills ();
			yield return 1;
			InitPitcherSkills ();
		}
	}

	/// <summary>
	/// Used at ludicrous speed in place of the animated path. It applies the same scoreboard,
	/// pitcher, meter and runner updates with no waits.
	/// </summary>
	public void ShowPlayResultsImmediately(PlaySummary play) {
		UpdateBoxScore (play);
		UpdatePitcher (play);
		UpdateHomeRunMeter (play.homerunMeterValue);
		SetOuts (play.outCount);
		baseRunning.ShowPlayResultsImmediately(play);
	}

	/// <summary>
	/// The first half-inning (currentFrame still None) has no side change to animate. Later ones
	/// slide the panel and wait for the tween's one-shot finish callback. The tween plays forward
	/// for the bottom frame and in reverse for the top.
	/// </summary>
	IEnumerator UpdateInningWithTransition(Inning inning) {
		UpdateSituationalDisplay (inning);
		SetOuts (0);

		if (currentFrame != InningFrame.None) {
			OnTeamChange();
			bool isDone = false;
			EventDelegate.Add(positionTween.onFinished, () => {isDone=true;}, true);
			positionTween.duration = ApplicationLogic.SimChangeSidesSpeed;
			positionTween.Play (inning.frame == InningFrame.Bottom);

			while (!isDone) {
				yield return null;
			}
		} 
		// currentFrame is set only after the slide finishes, so PreparePlay sees the change until
		// the transition is complete.
		currentFrame = inning.frame;
		ClearLineupEntryOutcomes ();
	}

	/// <summary>
	/// Resume path. A near-zero duration snaps the panel to the correct side with no visible slide,
	/// and the outs are restored from the inning instead of reset to zero.
	/// </summary>
	void UpdateInning(Inning inning) {
		UpdateSituationalDisplay (inning);
		SetOuts (inning.outCount);

		positionTween.duration = .0001f;
		positionTween.Play (inning.frame == InningFrame.Bottom);
		currentFrame = inning.frame;
	}

	void UpdateSituationalDisplay(Inning inning) {
		boxInning.text = inning.number.ToString ();
		// The inning frame sprite is mirrored horizontally for the top half and drawn unflipped
		// for the bottom half.
		boxInningFrame.flip = inning.frame == InningFrame.Top ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		
		// The home-run meter is visible only while the user's team is batting.
		hrMeterElements.SetActive (GameLogic.IsUserTeamBatting);
	}
		
	/// <summary>
	/// Reads full-game totals from the game model. This is used at Init, before any play summary
	/// exists.
	/// </summary>
	void UpdateBoxScore() {
		Game game = GameLogic.CurrentGame;
		boxAwayRuns.text = game.awayTeam.TotalRuns.ToString ();
		boxAwayHits.text = game.awayTeam.hitCount.ToString ();
		boxAwayError.text = game.awayTeam.errorCount.ToString ();

		boxHomeRuns.text = game.homeTeam.TotalRuns.ToString ();
		boxHomeHits.text = game.homeTeam.hitCount.ToString ();
		boxHomeError.text = game.homeTeam.errorCount.ToString ();
	}

	/// <summary>
	/// Caught stealing is checked first, so a play flagged as caught stealing never gets the double
	/// or triple play label.
	/// </summary>
	void OverrideRunnersOutcome(PlaySummary play) {
		if (play.IsCaughtStealing) {
			SetRunnersOutDueToPlay(play.runnersCaughtStealing, StringTable.GetExpandedString("outcome.caughtStealing"));
		} else if (play.displayPitchOutcome == PitchOutcome.DoublePlay) {
			SetRunnersOutDueToPlay(PlayLogic.GetRunnersPutOut(play), StringTable.GetExpandedString("outcome.runner.doublePlay"));
		} else if (play.displayPitchOutcome == PitchOutcome.TriplePlay) {
			SetRunnersOutDueToPlay(PlayLogic.GetRunnersPutOut(play), StringTable.GetExpandedString("outcome.runner.triplePlay"));
		}
	}

	/// <summary>
	/// Writes only the batting side's runs and hits and the fielding side's errors. In the top
	/// frame that means away runs and hits and home errors, because the home team fields.
	/// </summary>
	void UpdateBoxScore(PlaySummary play) {
		if (play.inningFrame == InningFrame.Top) {
			boxAwayRuns.text = Sum(play.runs).ToString();
			boxAwayHits.text = play.hitCount.ToString();
			boxHomeError.text = play.errorCount.ToString();
		} else {
			boxHomeRuns.text = Sum(play.runs).ToString();
			boxHomeHits.text = play.hitCount.ToString();
			boxAwayError.text = play.errorCount.ToString();
		}
	}

	/// <summary>
	/// Runners with no lineup entry are skipped after PlayerEntryForId logs an error.
	/// </summary>
	void SetRunnersOutDueToPlay(List<long> runners, string outMessage) {
		foreach (long runner in runners) {
			InGameLineupPlayerEntry runnerEntry = PlayerEntryForId(runner);
			if (runnerEntry != null)
				runnerEntry.SetRunnerOut(outMessage);
		}
	}

	/// <summary>
	/// Searches the home lineup first, then the away lineup. It returns null when neither holds the
	/// id.
	/// </summary>
	InGameLineupPlayerEntry PlayerEntryForId(long id) {
		InGameLineupPlayerEntry entry = homeLineupEntries.Find (le => {return le.Player.id == id;});

		if (entry == null) {
			entry = awayLineupEntries.Find (le => {return le.Player.id == id;});
		}
		if (entry == null) {
			Debug.LogError(string.Format("Could not find player entry for id: {0}", id));
		}
		return entry;
	}

	/// <summary>
	/// Totals every entry in the list. For runs [1,0,2] the result is 3, and an empty list gives 0.
	/// </summary>
	int Sum(List<int> runs) {
		int sum = 0;
		for (int i = 0; i < runs.Count; i++) {
			sum += runs [i];
		}
		return sum;
	}

	/// <summary>
	/// The skills rebuild runs as a coroutine, so the destroyed entries are gone before the new
	/// ones are added.
	/// </summary>
	public void SubPlayer() {
		UpdatePlayers ();
		StartCoroutine(ResetPitcherSkills());
	}

	public void UpdatePlayers() {
		UpdateLineups ();
		UpdatePitcher ();
		baseRunning.UpdatePlayers ();
	}

	/// <summary>
	/// Only two out markers exist. An outCount of 1 lights boxOut1, 2 or more lights both, and 0
	/// hides both.
	/// </summary>
	void SetOuts(int outCount) {
		boxOut1.gameObject.SetActive (outCount > 0);
		boxOut2.gameObject.SetActive (outCount > 1);
	}

	/// <summary>
	/// The overlay is shown even when the id is not found. The return value is then null, and
	/// nothing is hidden on an entry.
	/// </summary>
	public InGameLineupPlayerEntry PauseCurrentPlayer(long id) {
		pauseOverlay.SetActive (true);
		pausedEnty = PlayerToPauseOn (id);
		if (pausedEnty != null) {
			pausedEnty.offOnPauseSection.SetActive (false);
		}
		return pausedEnty;
	}

	/// <summary>
	/// Searches only the lineup of the user's team, chosen by whether it is home or away.
	/// </summary>
	InGameLineupPlayerEntry PlayerToPauseOn(long id) {
		return GameLogic.IsUserTeamHomeTeam ? homeLineupEntries.Find (le => {return le.Player.id == id;})
			: awayLineupEntries.Find (le => {return le.Player.id == id;});
	}

	public void UnpauseCurrentPlayer() {
		pauseOverlay.SetActive (false);
		if (pausedEnty != null) {
			pausedEnty.offOnPauseSection.SetActive (true);
		}
	}

	/// <summary>
	/// Speed 0 means no pause between steps. Other values map through GetInBetweenTime, and the
	/// speed is pushed to base running and to every lineup entry.
	/// </summary>
	public void SetSpeed(int newSpeed) {
		inBetweenTweenTime = (newSpeed == 0) ? 0f : GetInBetweenTime(newSpeed);
		baseRunning.SetSimSpeed(newSpeed);
		foreach (InGameLineupPlayerEntry entry in homeLineupEntries) {
			entry.SetSpeed();
		}
		foreach (InGameLineupPlayerEntry entry in awayLineupEntries) {
			entry.SetSpeed();
		}
	}

	void ClearLineupEntryOutcomes() {
		foreach (InGameLineupPlayerEntry entry in homeLineupEntries) {
			entry.ClearOutcome();
		}
		foreach (InGameLineupPlayerEntry entry in awayLineupEntries) {
			entry.ClearOutcome();
		}
	}

	/// <summary>
	/// Assumes nine entries in each lineup list and at least nine ids in each batting lineup. Only
	/// slots whose player id changed are re-initialized, for example after a substitution.
	/// </summary>
	void UpdateLineups() {
		for (int i = 0; i < 9; i++) {
			GameTeam team = GameLogic.CurrentGame.awayTeam;
			if (awayLineupEntries [i].Player.id != team.battingLineup [i]) {
				awayLineupEntries [i].Init (GameLogic.GetPlayerOnTeam (team, team.battingLineup [i]));
			}
			team = GameLogic.CurrentGame.homeTeam;
			if (homeLineupEntries [i].Player.id != team.battingLineup [i]) {
				homeLineupEntries [i].Init (GameLogic.GetPlayerOnTeam (team, team.battingLineup [i]));
			}
		}
	}

	/// <summary>
	/// Reads the fielding team's current pitcher from the game model. The fatigue value is turned
	/// into a level first, and then into the colour of the pitch count.
	/// </summary>
	public void UpdatePitcher() {
		GameTeam team = GameLogic.FieldingTeam;
		Pitcher pitcher = team.pitcher;
		GamePlayer gamePlayer = team.CurrentPitcher;
		pitcherName.text = gamePlayer.PlayerName;
		playerCardTexture.SetPlayer (gamePlayer);
		rankSprite.spriteName = AtlasHelper.PlayerRankToSpriteName(gamePlayer.rank, false);
		pitchesThrown.color = ColorHelper.GetPitcherFatigueColor(GameLogic.GetPitcherFatigue(pitcher.fatigue));
		pitchesThrown.text = pitcher.pitchesThrown.ToString ();
		strikeOuts.text = (gamePlayer.pitchingStats.strikeOuts).ToString ();
	}

	/// <summary>
	/// Updates only the counts from the play's snapshot. The name, card and rank stay as they are,
	/// because a play does not change the pitcher.
	/// </summary>
	void UpdatePitcher(PlaySummary play) {
		pitchesThrown.color = ColorHelper.GetPitcherFatigueColor(GameLogic.GetPitcherFatigue(play.pitcherFatigue));
		pitchesThrown.text = play.pitchesThrown.ToString ();
		strikeOuts.text = play.pitcherStats.strikeOuts.ToString ();
	}

	/// <summary>
	/// wasFull is read before the new value is written, so the fill-up tweens play only on the step
	/// that crosses into full. Going from 0.8 to 1.0 plays them, while staying at 1.0 does not
	/// replay them.
	/// </summary>
	void UpdateHomeRunMeter(float newMeterValue) 
	{
		bool wasFull = (homerunMeter.value >= 1.0);
		homerunMeter.value = GameLogic.HomerunMeterPercentage(newMeterValue);
		bool isFull = homerunMeter.value >= 1.0;

		homeRunMeterGlowTween.enabled = isFull;
		homeRunMeterPulseTween.enabled = isFull;

		// When the meter is not full the glow tween is disabled, so the glow is also reset to
		// invisible here.
		if (!isFull) {
			glowSprite.alpha = 0.0f;
		}
		if (isFull && !wasFull) {
			// The group is switched between the two Play calls, because each call plays whichever
			// group is set at that moment: first the one-shot fill tween, then its loop.
			playTween.tweenGroup = homeRunMeterFullTweenGroup;
			playTween.Play (true);
			playTween.tweenGroup = homeRunMeterFullLoopTweenGroup;
			playTween.Play	(true);
		}
		meterSprite.color = isFull ? ColorHelper.homerunMeterGreen : ColorHelper.homerunMeterYellow;
	}

	/// <summary>
	/// This is not an iterator, so the prefab lookup and the warning run as soon as it is called.
	/// Only the returned PlaySimOutcome enumerator is deferred.
	/// </summary>
	IEnumerator ShowSimOutcome(PlaySummary play) {
		GameObject simOutcomePrefab = GetSimOutcomePrefab (play);
		if (simOutcomePrefab == null) {
			Debug.LogWarning("Missing sim outcome prefab for play.");
		}
		bool forceWaitForOutcome = alwaysPauseBeforeRunsScored && play.runnersScoring.Count > 0;
		return PlaySimOutcome(simOutcomePrefab, forceWaitForOutcome);
	}

	/// <summary>
	/// The counter is raised by both proc counts before any proc coroutine starts, so the loop
	/// cannot see zero too early. Batting and fielding procs animate in parallel.
	/// </summary>
	IEnumerator ShowProcs(PlaySummary play){ 

		if (play.skillBattingProcs != null) {
			totalProcs += play.skillBattingProcs.Count;
		}
		if (play.skillFieldingProcs != null) {
			totalProcs += play.skillFieldingProcs.Count;
		}
		if (play.skillBattingProcs != null) {
			StartCoroutine (ShowBattingProcs (play.skillBattingProcs));
		}
		if (play.skillFieldingProcs != null) {
			StartCoroutine (ShowFieldingProcs (play.skillFieldingProcs));
		}
		while (totalProcs != 0) {
			yield return null;
		}
	}

	/// <summary>
	/// Each proc starts a quarter second after the previous one, without waiting for it to finish.
	/// </summary>
	IEnumerator ShowBattingProcs(List<BuffEffectResult> procs) {
		foreach (BuffEffectResult proc in procs) {
			StartCoroutine(PlayProc(battingProcLocator, battingProcPrefab, proc));
			yield return new WaitForSeconds(0.25f);
		}
	}

	IEnumerator ShowFieldingProcs(List<BuffEffectResult> procs) {
		foreach (BuffEffectResult proc in procs) {
			StartCoroutine(PlayProc(fieldingProcLocator, fieldingProcPrefab, proc));
			yield return new WaitForSeconds(0.25f);
		}
	}

	bool ShowProc(BuffEffectResult buff) {
		return buff != null && buff.amount > 0;
	}

	/// <summary>
	/// The proc object is added as a child of the locator. The counter is decremented only after
	/// its SkillProc animation completes.
	/// </summary>
	IEnumerator PlayProc(GameObject location, GameObject prefab, BuffEffectResult proc) {
		GameObject go = NGUITools.AddChild (location, prefab);
		SkillProc skillProc = go.GetComponent<SkillProc>();
		if (skillProc != null) {
			yield return StartCoroutine(skillProc.ShowProc(proc));
			totalProcs --;
		}
	}

	//yield while play tween is running
	IEnumerator PlayTweenAndWait(int tweenGroup) {
		bool isTweening = true;
		playTween.tweenGroup = tweenGroup;
		EventDelegate.Add (playTween.onFinished, () => {isTweening = false;});
		playTween.Play (true);
		while (isTweening) {
			yield return null;
		}
	}

	/// <summary>
	/// Stolen-base and caught-stealing checks come before the pitch outcome, so those banners take
	/// precedence. The top frame uses the away set, and any unmapped outcome gives null.
	/// </summary>
	GameObject GetSimOutcomePrefab(PlaySummary play) {
		SimulationOutcomes simOutcomes = GetSimOutcomes(play.inningFrame);

		if (play.IsBaseStolen) {
			return simOutcomes.simOutcomeBaseStolen;
		}
		if (play.IsCaughtStealing) {
			return simOutcomes.simOutcomeCaughtStealing;
		}
		switch (play.displayPitchOutcome) {
		case PitchOutcome.FieldingOut:
			return simOutcomes.simOutcomeFieldingOut;
		case PitchOutcome.StrikeOut:
			return simOutcomes.simOutcomeStrikeOut;
		case PitchOutcome.DoublePlay:
			return simOutcomes.simOutcomeDoublePlay;
		case PitchOutcome.TriplePlay:
			return simOutcomes.simOutcomeTriplePlay;
		case PitchOutcome.Single:
			return simOutcomes.simOutcomeSingle;
		case PitchOutcome.Double:
			return simOutcomes.simOutcomeDouble;
		case PitchOutcome.Triple:
			return simOutcomes.simOutcomeTriple;
		case PitchOutcome.HomeRun:
			return simOutcomes.simOutcomeHomeRun;
		case PitchOutcome.Grandslam:
			return simOutcomes.simOutcomeGrandSlam;
		case PitchOutcome.SacrificeFly:
			return simOutcomes.simOutcomeSacrificeFly;
		case PitchOutcome.Error:
			return simOutcomes.simOutcomeError;
		case PitchOutcome.Walk:
			return simOutcomes.simOutcomeWalk;
		case PitchOutcome.Bunt:
			return simOutcomes.simOutcomeBunt;
		case PitchOutcome.WildPitch:
			return simOutcomes.simOutcomeWildPitch;
		default:
			return null;
		}
	}

	SimulationOutcomes GetSimOutcomes(InningFrame inningFrame) {
		return inningFrame == InningFrame.Top ? simOutcomesAway : simOutcomesHome;
	}

	IEnumerator ShowRunsScoredOutcome(PlaySummary play) {
		GameObject simOutcomePrefab = GetSimOutcomeRunPrefab (play);
		if (simOutcomePrefab == null) {
			Debug.LogWarning("Missing run sim outcome for play.");
		}
		return PlaySimOutcome(simOutcomePrefab, alwaysPauseAfterRunsScored);
	}

	/// <summary>
	/// Run counts above four, or zero, have no banner and return null, so the caller logs a
	/// warning.
	/// </summary>
	GameObject GetSimOutcomeRunPrefab(PlaySummary play) {
		SimulationOutcomeRuns simOutcomeRuns = GetSimOutcomeRuns (play.inningFrame);

		switch (play.runnersScoring.Count) {
		case 1:
			return simOutcomeRuns.simOutcome1Run;
		case 2:
			return simOutcomeRuns.simOutcome2Runs;
		case 3:
			return simOutcomeRuns.simOutcome3Runs;
		case 4:
			return simOutcomeRuns.simOutcome4Runs;
		default:
			return null;
		}
	}

	SimulationOutcomeRuns GetSimOutcomeRuns(InningFrame inningFrame) {
		if (inningFrame == InningFrame.Top)
			return simOutcomeRunsAway;
		return simOutcomeRunsHome;
	}

	/// <summary>
	/// Waits for the banner only when forced or when the banner itself asks to block. Otherwise it
	/// starts the banner and returns at once. If creation gives null, nothing plays.
	/// </summary>
	IEnumerator PlaySimOutcome(GameObject prefab, bool forceWait) {
		SimulationOutcome simOutcome = SimulationOutcome.CreateFromPrefab (prefab, simOutcomesRoot);
		if (simOutcome != null) {
			if (forceWait || simOutcome.blockSimFlowUntilFinished) {
				yield return StartCoroutine(simOutcome.PlayAndWait());
			} else
				simOutcome.Play ();
		}
	}

	/// <summary>
	/// Blocks until the entry's tween callback sets the flag.
	/// </summary>
	IEnumerator WaitForTask(InGameLineupPlayerEntry player, InGameLineupPlayerEntry.Task task) {
		bool animationsDone = false;
		
		player.PlayTween(task, () => {animationsDone = true;});
		while (!animationsDone) {
			yield return null;
		}
	}

	void InitHomeTeam() {
		GameTeam team = GameLogic.CurrentGame.homeTeam;
		homeTeamLocation.text = team.location.ToUpper ();
		homeTeamName.text = team.name.ToUpper ();
		homeTeamLogo.sku = homeTeamOversizedLogo.sku = team.logoSku;
		boxHomeTeamName.text = team.name.ToUpper ();
		// Home entries are named "10", "11" and so on, and away entries "100", "101" and so on. A
		// nine-player lineup therefore gives names 10–18 and 100–108.
		int i = 10;
		foreach(long playerId in team.battingLineup) {
			GameObject grid = NGUITools.AddChild(homeLineupGrid.gameObject, lineupEntryPrefab);
			grid.name = i.ToString();
			InGameLineupPlayerEntry entry = grid.GetComponent<InGameLineupPlayerEntry>();
			GamePlayer player = GameLogic.GetPlayerOnTeam (team, playerId);
			entry.Init (player);
			homeLineupEntries.Add (entry);
			i++;
		}
		homeLineupGrid.Reposition();
	}

	void InitAwayTeam() {
		GameTeam team = GameLogic.CurrentGame.awayTeam;
		awayTeamLocation.text = team.location.ToUpper ();
		awayTeamName.text = team.name.ToUpper ();
		awayTeamLogo.sku = awayTeamOversizedLogo.sku = team.logoSku;
		boxAwayTeamName.text = team.name.ToUpper ();
		int i = 100;
		foreach(long playerId in team.battingLineup) {
			GameObject grid = NGUITools.AddChild(awayLineupGrid.gameObject, lineupEntryPrefab);
			grid.name = i.ToString();
			InGameLineupPlayerEntry entry = grid.GetComponent<InGameLineupPlayerEntry>();
			entry.Init(GameLogic.GetPlayerOnTeam (team, playerId));
			awayLineupEntries.Add (entry);
			i++;
		}
		awayLineupGrid.Reposition();
	}

	/// <summary>
	/// At game start the pitcher shown is the fielding team's current pitcher.
	/// </summary>
	void InitPitcherSkillsAtStartOfGame() {
		InitPitcherSkillEntries (SkillsLogic.AllInGameBuffsForPlayerOnTeam (GameLogic.FieldingTeam, GameLogic.FieldingTeam.CurrentPitcher.id, PlayerRole.Pitcher));
		skillsTable.Reposition ();
	}

	/// <summary>
	/// Reads the batting team's pitcher. It is called after the third out, when that team takes the
	/// field next.
	/// </summary>
	void InitPitcherSkills() {
		InitPitcherSkillEntries (SkillsLogic.AllInGameBuffsForPlayerOnTeam (GameLogic.BattingTeam, GameLogic.BattingTeam.CurrentPitcher.id, PlayerRole.Pitcher));
		skillsTable.Reposition ();
	}

	/// <summary>
	/// Waits one frame after clearing, because destroyed objects stay in the table until the end of
	/// the frame. It then rebuilds from the fielding team's pitcher.
	/// </summary>
	IEnumerator ResetPitcherSkills() {
		ClearPitcherSkills ();
		yield return 1;
		InitPitcherSkillsAtStartOfGame ();
	}

	/// <summary>
	/// Destroys only children that carry a skill entry component. Other children of the table are
	/// left in place.
	/// </summary>
	void ClearPitcherSkills() {
		foreach(Transform child in skillsTable.GetChildList()) {
			if (child.gameObject.GetComponent<SkillIconWithDescriptionEntry>() != null) {
				GameObject.Destroy(child.gameObject);
			}
		}
	}

	void InitPitcherSkillEntries(List<BuffEffectResult> effects) {
		foreach (BuffEffectResult effect in effects) {
			CreateSkillEntry (skillsTable).InitWithoutDescription (effect);
		}
	}

	SkillIconWithDescriptionEntry CreateSkillEntry(UITable table) {
		GameObject entry = NGUITools.AddChild(table.gameObject, skillsEntry);
		SkillIconWithDescriptionEntry iconEntry = entry.GetComponent<SkillIconWithDescriptionEntry>();
		return iconEntry;
	}

	/// <summary>
	/// Unknown speed values fall back to a one-second pause.
	/// </summary>
	float GetInBetweenTime(int newSpeed) {
		switch ((GameSession.SimSpeeds) newSpeed) {
		case GameSession.SimSpeeds.Slow:
			return ApplicationLogic.SimInBetweenSlow;
		case GameSession.SimSpeeds.Norm:
			return ApplicationLogic.SimInBetweenNorm;
		case GameSession.SimSpeeds.Fast:
			return ApplicationLogic.SimInBetweenFast;
		default:
			return 1f;
		}
	}
}
