/*
 * Builds an end-of-game box score with one grid of player stat rows per team, plus a pair of
 * toggles that switch which team's grid is visible. Init stores both teams, labels the toggles,
 * subscribes to their change events and spawns the rows, and OnDestroy removes those
 * subscriptions. Every spawned row is kept in allPlayers so that CreateClicklistener can attach
 * the rows along with the close button.
 */
using UnityEngine;
using System.Collections.Generic;
using Baseball.DAO.Game;

public class EndOfGameDetailsPanel : BasePanel
{
	[Header("Prefabs")]
	public GameObject playerStatEntry;
	[Header("Parents")]
	public GameObject myTeamParent;
	public GameObject opponentTeamParent;
	[Header("Labels")]
	public UILabel userTeamToggleLabel;
	public UILabel opponentTeamToggleLabel;
	[Header("Buttons")]
	public UIButton closeButton;
	[Header("Toggles")]
	public UIToggle myTeamToggle;
	public UIToggle opponentTeamToggle;
	[Header("Grids")]
	public UIGrid myTeamEntryGrid;
	public UIGrid opponentTeamEntryGrid;

	private GameTeam userTeam;
	private GameTeam opponent;
	private List<GameObject> allPlayers = new List<GameObject> ();

	public static EndOfGameDetailsPanel Create ()
	{
		return PanelHelper.Create <EndOfGameDetailsPanel> (UIRoot.Scaling.ConstrainedOnMobiles);
	}

	/// <summary>
	/// Rows exist only after Init has run InitStats, so calling this earlier attaches just the
	/// close button.
	/// </summary>
	public ClickListener CreateClicklistener ()
	{
		ClickListener cl = new ClickListener ();
		foreach (GameObject go in allPlayers) {
			cl.Attach (go);
		}
		cl.Attach (closeButton);
		return cl;
	}

	public void Init (GameTeam userTeam, GameTeam opponent)
	{
		EventDelegate.Add (myTeamToggle.onChange, OnUserTeam);
		EventDelegate.Add (opponentTeamToggle.onChange, OnOpponentTeam);
		this.userTeam = userTeam;
		this.opponent = opponent;
		userTeamToggleLabel.text = userTeam.name;
		opponentTeamToggleLabel.text = opponent.name;
		InitStats ();
	}

	/// <summary>
	/// Each toggle handler hides the other team's parent before showing its own, so only one grid
	/// is visible after either runs.
	/// </summary>
	private void OnUserTeam ()
	{
		opponentTeamParent.SetActive (false);
		myTeamParent.SetActive (true);
	}

	private void OnOpponentTeam ()
	{
		myTeamParent.SetActive (false);
		opponentTeamParent.SetActive (true);
	}

	private void InitStats ()
	{
		// Row names count up from 10 for each team, so the first three players become Player10,
		// Player11 and Player12, and the opponent grid starts again at Player10.
		int cnt = 10;
		foreach (GamePlayer player in userTeam.players) {
			GameObject go = NGUITools.AddChild (myTeamEntryGrid.gameObject, playerStatEntry);
			go.name = "Player" + cnt.ToString ();
			var script = go.GetComponent<PlayerStatEntry> ();
			script.Init (player);
			allPlayers.Add (go);
			cnt++;
		}
		cnt = 10;
		foreach (GamePlayer player in opponent.players) {
			GameObject go = NGUITools.AddChild (opponentTeamEntryGrid.gameObject, playerStatEntry);
			go.name = "Player" + cnt.ToString ();
			var script = go.GetComponent<PlayerStatEntry> ();
			script.Init (player);
			allPlayers.Add (go);
			cnt++;
		}
	}

	void OnDestroy ()
	{
		EventDelegate.Remove (myTeamToggle.onChange, OnUserTeam);
		EventDelegate.Remove (opponentTeamToggle.onChange, OnOpponentTeam);
	}
}
