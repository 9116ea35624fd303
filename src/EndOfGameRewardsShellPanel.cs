/*
 * Holds the coin and league point readouts for the advanced end-of-game scene, where values are
 * set directly as each game event is revealed instead of animated in stages. Setters write each
 * main label and its scale copy together. The Visualize coroutines do the same, then play the
 * shared scale group and wait for it to finish through PlayTweenHelper.
 */
using UnityEngine;
using System.Collections;

// Class is used for the ADVANCED EndOfGame scene, There are no animations to play. Just tween to set values as each game event is revealed to the user.
public class EndOfGameRewardsShellPanel : BasePanel {

	// Values
    [Header("Labels")]
    public UILabel coins;
    public UILabel coinsScale;
    public UILabel leaguePoints;
    public UILabel leaguePointsScale;

    // Locators
    [Header("Locators")]
	public GameObject coinLocator;
	public GameObject pointsLocator;

    // Tween groups.
    [Header("Tweens")]
	public UIPlayTween playTween;
	public int scaleEarningsTweenGroup = 54;
	public int hideGameEarningsTweenGroup = 55;
    public int exitTweenGroup = 74;
	public int showLeagueEarningsTweenGroup = 90;

    public static EndOfGameRewardsShellPanel Create() {
        return PanelHelper.Create<EndOfGameRewardsShellPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

	public void SetCoins(int newValue) {
		// The main and scale labels get identical text so the pulsing copy matches the readout.
		coins.text = coinsScale.text = newValue.ToString();
	}

	public void SetPoints(int newValue) {
		leaguePoints.text = leaguePointsScale.text = newValue.ToString();
	}

	//---------------------------------------------------------------------------------
	// PUBLIC METHODS
	public void ShowLeagueEarnings() {
		PlayTweenHelper.PlayTweenGroup(playTween, showLeagueEarningsTweenGroup, AnimationOrTween.Direction.Forward);
	}

	public void HideGameEarnings() {
		PlayTweenHelper.PlayTweenGroup(playTween, hideGameEarningsTweenGroup, AnimationOrTween.Direction.Forward);
	}

	public IEnumerator VisualizeEarning(int newAmount) {
		// The value is set before the tween starts so the pulse shows the new amount. The
		// coroutine ends when the scale group finishes.
		coins.text = coinsScale.text = newAmount.ToString();
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, scaleEarningsTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator VisualizeLeaguePoints(int newAmount) {
		leaguePoints.text = leaguePointsScale.text = newAmount.ToString();
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, scaleEarningsTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator FadeOut() {
		// Yields until the exit group has finished, so callers can remove the panel afterwards.
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, exitTweenGroup, AnimationOrTween.Direction.Forward));
	}
}
