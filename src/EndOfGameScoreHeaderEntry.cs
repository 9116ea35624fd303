/*
 * Builds the line-score header for a finished game from a history entry. It sets each team's logo
 * sku, total runs, hits and errors, adds one grid cell per inning, and shows the winner's box.
 * Init adds cells each time it is called, so it is meant to run once per header.
 */
using System.Linq;

using Baseball.DAO.Results;

using UnityEngine;


public class EndOfGameScoreHeaderEntry : MonoBehaviour
{
    public UIScrollView scoreScrollView;
    public UIGrid scoreGrid;
    public GameObject statEntryPrefab;

    [Header("Home Team")]
    public TeamLogoTexture homeTeamTexture;
    public UILabel homeTeamRunsLabel;
    public UILabel homeTeamHitsLabel;
    public UILabel homeTeamErrorsLabel;
    public UILabel homeTeamWinRunsLabel;
    public GameObject homeTeamWinBox;

    [Header("Away Team")]
    public TeamLogoTexture awayTeamTexture;
    public UILabel awayTeamRunsLabel;
    public UILabel awayTeamWinRunsLabel;
    public UILabel awayTeamHitsLabel;
    public UILabel awayTeamErrorsLabel;
    public GameObject awayTeamWinBox;

    public void Init(GameHistoryEntryResult historyEntryResult)
    {
        homeTeamTexture.sku = historyEntryResult.homeTeamLogoSku;
        // Total runs are the sum of the inning runs; for example, innings [1, 0, 2] give "3" in
        // both the runs and win-runs labels.
        homeTeamWinRunsLabel.text = homeTeamRunsLabel.text =
            historyEntryResult.homeInningRuns.Sum().ToString();
        homeTeamHitsLabel.text = historyEntryResult.homeHitCount.ToString();
        homeTeamErrorsLabel.text = historyEntryResult.homeErrorCount.ToString();

        awayTeamTexture.sku = historyEntryResult.awayTeamLogoSku;
        awayTeamWinRunsLabel.text = awayTeamRunsLabel.text =
            historyEntryResult.awayInningRuns.Sum().ToString();
        awayTeamHitsLabel.text = historyEntryResult.awayHitCount.ToString();
        awayTeamErrorsLabel.text = historyEntryResult.awayErrorCount.ToString();

        // The number of innings comes from the away list. A shorter home list is padded with 0, so
        // away [1,0,0] with home [0,2] gives a home value of 0 in inning 3. Home entries beyond
        // the away count get no cell.
        for (int i = 0; i < historyEntryResult.awayInningRuns.Count; i++)
        {
            GameObject statEntryObject = NGUITools.AddChild(scoreGrid.gameObject, statEntryPrefab);
            // The object name is zero-based, as in "Inning0", while the displayed label is i + 1.
            statEntryObject.name = "Inning" + i;
            StatInningEntry statInningEntry = statEntryObject.GetComponent<StatInningEntry>();
            int homeTeamRun = i < historyEntryResult.homeInningRuns.Count
                ? historyEntryResult.homeInningRuns[i]
                : 0;

            statInningEntry.Init((i + 1).ToString(), homeTeamRun,
                historyEntryResult.awayInningRuns[i]);
        }

        // Ties light the home box; for example, 4-4 activates homeTeamWinBox. Neither box is
        // deactivated here, so both rely on starting inactive.
        if (historyEntryResult.awayInningRuns.Sum() > historyEntryResult.homeInningRuns.Sum())
        {
            awayTeamWinBox.SetActive(true);
        }
        else
        {
            homeTeamWinBox.SetActive(true);
        }
    }
}
