/*
 * Runs the head-to-head matchmaking screen. Init fills the user's team card, blanks the opponent
 * card, picks random logos to cycle and hooks tween completion. PlayMatchmakingAnimation then
 * shows those logos one by one, loading each next image while the current one plays, and finally
 * reveals the real opponent's logo and details. Two flags, isLogoLoading and tweenPlaying, are
 * shared between coroutines and callbacks so the coroutine can wait on image loads and tween
 * groups. The static lastOpponentFound lets the same opponent be revealed again without the cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;
using TORRIFEN.Extensions;

public class H2HTeamsPanel : BasePanel {

	[Header("Buttons")]
	public UIButton opponentTeamButton;
	public UIButton userTeamButton;

	[Header("TeamInfos")]
	public TeamInfo userTeamInfo;
	public TeamInfo opponentTeamInfo;

	[Serializable]
	public class TeamInfo {

		public GameObject standingInfo;
		public GameObject clubhouseInfo;
		public UILabel name;
		public UILabel city;
		public UILabel wins;
		public UILabel standing;
		public UILabel clubhouse;
		public TeamLogoTexture logo;
	}

	public UIPlayTween playTween;

	public int numberOfLogosToCycle = 3;

	/// <summary>
	/// Tween group ids passed to playTween for the logo-in, logo-out and reveal steps.
	/// </summary>
	public int loadLogoTweenGroup = 51;
	public int unloadLogoTweenGroup = 53;
	public int showOpponentTweenGroup = 52;

	private bool isLogoLoading;
	private string opponentSku;
	private List<string> logoSkus = new List<string>();
	private bool tweenPlaying;
	private OpponentResult currentOpponent;
	private int position = -1;
	/// <summary>
	/// Static, so it outlives this panel; set when an opponent is revealed or when Init is told to
	/// skip the cycle.
	/// </summary>
	private static OpponentResult lastOpponentFound = null;

	public static H2HTeamsPanel Create() {
		H2HTeamsPanel panel = PanelHelper.Create<H2HTeamsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
		return panel;
	}

	public ClickListener CreateClickListener() {
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(opponentTeamButton);
		clickListener.Attach(userTeamButton);

		return clickListener;
	}

	public void Init(OpponentResult opponent, int position, bool forcePreventCycleAnimation = false) {
		currentOpponent = opponent;
		this.position = position;

		// Marking the opponent as already found makes PlayMatchmakingAnimation jump straight to
		// the reveal.
		if (forcePreventCycleAnimation) {
			lastOpponentFound = currentOpponent;
		}

		opponentTeamInfo.logo.sku = opponentSku = opponent.logoSku;

		ClearOpponentInfo();

		TeamResult team = ApplicationSession.Instance.activeUser.team;

		userTeamInfo.name.text = team.name.ToUpper();
		userTeamInfo.city.text = team.location.ToUpper();

		// A 0-0 record hides the win percentage label.
		bool isRecordNotZero = team.stats.wins != 0 || team.stats.losses != 0;
		userTeamInfo.wins.gameObject.SetActive(isRecordNotZero);
		userTeamInfo.wins.text = UserLogic.WinPercentage(team.stats);
		userTeamInfo.logo.sku = ApplicationSession.Instance.activeUser.team.logoSku;

		if (ApplicationSession.Instance.IsLeagueMember) {
			userTeamInfo.standing.text = ApplicationSession.Instance.leagueMember.position.Ordinal(true).ToString();
		} else {
			userTeamInfo.standingInfo.SetActive(false);
		}

		userTeamInfo.clubhouseInfo.SetActive(!string.IsNullOrEmpty(ClubhouseLogic.ClubhouseName));
		if(!string.IsNullOrEmpty(ClubhouseLogic.ClubhouseName)) {
			userTeamInfo.clubhouse.text = ClubhouseLogic.ClubhouseName;
		}

		// Init must run before PlayMatchmakingAnimation: the logo list and the handler that clears
		// tweenPlaying are set up here, and PlayTween waits until that handler runs.
		PickRandomLogos();

		EventDelegate.Add(playTween.onFinished, () => {
			tweenPlaying = false;
		});
	}

	private void ClearOpponentInfo() {
		opponentTeamInfo.name.text = string.Empty;
		opponentTeamInfo.city.text = string.Empty;
		opponentTeamInfo.wins.gameObject.SetActive(false);
		opponentTeamInfo.wins.text = string.Empty;
		opponentTeamInfo.standing.text = string.Empty;
		opponentTeamInfo.clubhouseInfo.SetActive(false);
		opponentTeamInfo.clubhouse.text = string.Empty;
		opponentTeamInfo.logo.sku = null;

	}

	private void SetOpponentInfo(OpponentResult opponent) {

		opponentTeamInfo.name.text = opponent.name.ToUpper();

		opponentTeamInfo.city.text = opponent.location.ToUpper();

		opponentTeamInfo.wins.gameObject.SetActive(opponent.stats != null);
		// A 0.625 percentage shows as .625; with no stats the label is hidden and holds N/A.
		opponentTeamInfo.wins.text = opponent.stats != null ? opponent.stats.WinPercentage.ToString(".000") : "N/A";

		if (UserLogic.LeaguesEnabled && ApplicationSession.Instance.IsLeagueMember) {
			// position starts at -1, so any non-positive value shows N/A instead of an ordinal.
			string oppPosition = position > 0 ? position.Ordinal(true).ToString() : "N/A";
			opponentTeamInfo.standing.text = oppPosition;
		} else {
			opponentTeamInfo.standingInfo.SetActive(false);
		}

		opponentTeamInfo.clubhouseInfo.SetActive(!string.IsNullOrEmpty(opponent.clubhouseName));

		if(!string.IsNullOrEmpty(opponent.clubhouseName)) {
			opponentTeamInfo.clubhouse.text = opponent.clubhouseName;
		}

		// Remembering the opponent lets the next matchmaking for the same team skip the logo
		// cycle.
		lastOpponentFound = opponent;
	}

	public IEnumerator PlayMatchmakingAnimation() {
		if (lastOpponentFound != null && lastOpponentFound.teamId == currentOpponent.teamId) {
			yield return StartCoroutine(ShowActualOpponent());
			yield break;
		}

		LoadLogo(logoSkus[0]);
		while (isLogoLoading) {
			yield return null;
		}

		// Each pass shows one logo while requesting the next: with logos A, B and C it shows A
		// while loading B, B while loading C, and C while loading the opponent's own logo, each
		// between a load tween and an unload tween.
		for (int i = 1; i < logoSkus.Count + 1; i++) {
			opponentTeamInfo.logo.sku = logoSkus[i - 1];

			if (i == logoSkus.Count) {
				LoadLogo(opponentSku);
			} else {
				LoadLogo(logoSkus[i]);
			}

			yield return StartCoroutine(PlayTween(loadLogoTweenGroup));
			while (isLogoLoading) {
				yield return null;
			}
			yield return StartCoroutine(PlayTween(unloadLogoTweenGroup));
		}

		yield return StartCoroutine(ShowActualOpponent());
	}

	private IEnumerator ShowActualOpponent() {
		opponentTeamInfo.logo.sku = opponentSku;
		yield return StartCoroutine(PlayTween(showOpponentTweenGroup));
		SetOpponentInfo(currentOpponent);
	}

	private void PickRandomLogos() {
		logoSkus.Clear();
		for (int i = 0; i < numberOfLogosToCycle; i++)
		{
			// The loop needs at least numberOfLogosToCycle distinct skus, or the while below never
			// ends.
			int rand = UnityEngine.Random.Range(0, ApplicationSession.Instance.teamLogoDefs.Count);
			while (logoSkus.Contains(ApplicationSession.Instance.teamLogoDefs[rand].sku))
			{
				rand = UnityEngine.Random.Range(0, ApplicationSession.Instance.teamLogoDefs.Count);
			}
			logoSkus.Add(ApplicationSession.Instance.teamLogoDefs[rand].sku);

		}
	}

	private IEnumerator PlayTween(int tweenGroup) {
		playTween.tweenGroup = tweenGroup;
		tweenPlaying = true;
		playTween.Play(true);

		while (tweenPlaying) {
			yield return null;
		}
	}

	private void LoadLogo(string sku) {
		ImageLoader.instance.Remove(this);
		// Pending requests for this panel are dropped and the flag reset first; if no URL exists
		// for the sku the flag stays false and the waits end at once.
		isLogoLoading = false;
		LoadLogo(sku, opponentTeamInfo.logo);
	}

	private void LoadLogo(string sku, TeamLogoTexture t) {
		string url = LogoLogic.GetTeamLogoUrl(sku, t.logoType, t.logoSize);
		if (url != null) {
			isLogoLoading = true;
			// The image is requested only to know when it finishes; OnLogoLoaded just clears the
			// flag and ignores the texture.
			ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(url), OnLogoLoaded);
		}
	}

	private void OnLogoLoaded(string url, Texture2D tex) {
		isLogoLoading = false;
	}

	private void OnDestroy() {
		ImageLoader.instance.Remove(this);
	}
}
