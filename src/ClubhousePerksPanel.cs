/*
 * Shows the clubhouse bank balance and six perk entries, three batting and three pitching, each
 * bound to its PlayerAbilityId on Init. Clicks on each entry's perk button go to a ClickListener
 * the caller builds with CreateClicklistener. After a purchase the caller can run RefreshPerk to
 * redraw one entry and DecrementBalance to animate the new balance in. Both are coroutines that
 * the caller is expected to start or yield on, and they finish only when their animations do.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO.Results;

public class ClubhousePerksPanel : BasePanel 
{
    [Header("Labels")]
    public UILabel clubhouseBalance;

    [Header("Perk Entries")]
    public ClubhousePerkEntry battingVision;
    public ClubhousePerkEntry battingPower;
    public ClubhousePerkEntry battingLuck;
    public ClubhousePerkEntry pitchingFocus;
    public ClubhousePerkEntry pitchingSpeed;
    public ClubhousePerkEntry pitchingMojo;

    [Header("Tweens")]
    public UIPlayTween playTween;
    /// <summary>
    /// Tween group numbers are inspector-editable; they must match the groups set on the tweens
    /// that UIPlayTween drives, 9 for scaling the balance up and 10 for scaling it back down.
    /// </summary>
    public int balanceScaleUpTweenGroup = 9;
    public int balanceScaleDownTweenGroup = 10;

    public static ClubhousePerksPanel Create()
    {
        return PanelHelper.Create<ClubhousePerksPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach (battingVision.perksButton.button);
        listener.Attach (battingPower.perksButton.button);
        listener.Attach (battingLuck.perksButton.button);
        listener.Attach (pitchingFocus.perksButton.button);
        listener.Attach (pitchingSpeed.perksButton.button);
        listener.Attach (pitchingMojo.perksButton.button);

        return listener;
    }

    public void Init(ClubhouseResult clubhouse)
    {
        SetBalance (clubhouse);
        // Balance is set first, then every entry gets the same clubhouse data together with its
        // own ability id.
        InitPerks (clubhouse);
    }

    public IEnumerator RefreshPerk(ClubhousePerksButton perk, ClubhouseResult clubhouse)
    {
        // Reaches the entry through the button and waits for that entry's own Refresh coroutine to
        // finish before this coroutine ends.
        yield return StartCoroutine (perk.entry.Refresh (clubhouse));
    }

    public IEnumerator DecrementBalance(int newBalance)
    {
        // Order matters: the label scales up fully, the number is swapped while it is enlarged,
        // held for 0.5 seconds, then scaled back down, so the change happens at the peak of the
        // animation.
        yield return StartCoroutine (PlayTweenHelper.PlayTweenAndWaitForFinish (playTween, balanceScaleUpTweenGroup, AnimationOrTween.Direction.Forward));
        clubhouseBalance.text = newBalance.ToString();
        yield return new WaitForSeconds (0.5f);
        yield return StartCoroutine (PlayTweenHelper.PlayTweenAndWaitForFinish (playTween, balanceScaleDownTweenGroup, AnimationOrTween.Direction.Forward));
    }

    private void SetBalance(ClubhouseResult clubhouse)
    {
        clubhouseBalance.text = clubhouse.bankBalance.ToString();
    }

    private void InitPerks(ClubhouseResult clubhouse)
    {
        battingVision.Init (PlayerAbilityId.BattingVision, clubhouse);
        battingPower.Init (PlayerAbilityId.BattingPower, clubhouse);
        battingLuck.Init (PlayerAbilityId.BattingLuck, clubhouse);
        pitchingFocus.Init (PlayerAbilityId.PitchingFocus, clubhouse);
        pitchingSpeed.Init (PlayerAbilityId.PitchingSpeed, clubhouse);
        pitchingMojo.Init (PlayerAbilityId.PitchingMojo, clubhouse);
    }
}
