/*
 * Shows one recent league game: the home team's logo, name and city, both teams' total runs, a
 * rematch button, and a details panel that a shared play tween reveals or hides.
 */
using System.Linq;
using UnityEngine;

public class LeaguesRecentGamesEntry : MonoBehaviour
{
	[Header("Shared")]
	public TeamLogoTexture logoTexture;
	public TeamLogoTexture largeLogoTexture;
	public UILabel teamNameLabel;
	public UILabel teamCityLabel;
	public UILabel homeScoreLabel;
	public UILabel awayScoreLabel;
	public UIButton rematchButton;
    public UIButton detailsButton;
    public UIButton teamInfoButton;

	[Header("Details Entry")]
	public GameObject detailsEntryParent;
	public GameObject detailsEntryPrefab;
	public UIButton closeButton;
    public UILabel homeTeamNameLabel;
    public UILabel awayTeamNameLabel;

    [Header("Tweens")]
    public UIPlayTween playTween;

    public Baseball.DAO.Results.GameHistoryEntryResult gameHistoryEntryResult;

	public int showDetailsTweenGroup = 91;
	public int hideDetailsTweenGroup = 92;
	
    public bool DetailsActive { get; private set; }

    /// <summary>
    /// Each call adds another details child under detailsEntryParent. Scores are the sum of the
    /// per-inning runs, so home innings of 1, 0 and 3 display 4.
    /// </summary>
    public void Init(Baseball.DAO.Results.GameHistoryEntryResult historyEntryResult, bool revengeAllowed)
	{
        gameHistoryEntryResult = historyEntryResult;

        logoTexture.sku = largeLogoTexture.sku = historyEntryResult.homeTeamLogoSku;

        teamNameLabel.text = historyEntryResult.homeTeamName;
        teamCityLabel.text = historyEntryResult.homeTeamLocation;

        homeTeamNameLabel.text = historyEntryResult.homeTeamName;
        awayTeamNameLabel.text = historyEntryResult.awayTeamName;
		
        // Shown only when the caller allows revenge and the game still offers a rematch.
        rematchButton.gameObject.SetActive( revengeAllowed && historyEntryResult.isRematchAvailable );

        homeScoreLabel.text = historyEntryResult.homeInningRuns.Sum().ToString();
        awayScoreLabel.text = historyEntryResult.awayInningRuns.Sum().ToString();

        var detailsEntry       = NGUITools.AddChild(detailsEntryParent, detailsEntryPrefab);
		var detailsEntryScript = detailsEntry.GetComponent<EndOfGameScoreHeaderEntry>();

		detailsEntryScript.Init(historyEntryResult);
	}

    /// <summary>
    /// Re-evaluates the button from isRematchAvailable alone, since the revengeAllowed flag given
    /// to Init is not stored.
    /// </summary>
    public void RevengeRefreshed()
    {
        rematchButton.gameObject.SetActive(gameHistoryEntryResult.isRematchAvailable);
    }

	/// <summary>
	/// Show and hide share one playTween, so the group is switched before each Play. DetailsActive
	/// records which one was requested last, not whether the tween has finished.
	/// </summary>
	public void ShowDetails()
	{
		DetailsActive = true;
		playTween.tweenGroup = showDetailsTweenGroup;
		playTween.Play(true);
	}

	public void HideDetails()
	{
		DetailsActive = false;
		playTween.tweenGroup = hideDetailsTweenGroup;
		playTween.Play(true);
	}
}
