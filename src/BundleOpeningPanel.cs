/*
 * Plays a bundle-opening sequence and updates the coin and gold labels from the purchase result.
 * SetResult first shows the balances from before the purchase; Reveal plays the box, title and
 * contents tweens and then brings in the collect button. Collect hides the button, plays the coin
 * and gold tweens, and switches each label to the new balance once its tween ends. It then runs
 * the item step and fades the panel out. The coin, gold and item steps are virtual, so a subclass
 * can change what each collection does.
 */
using UnityEngine;
using System.Collections;

using Baseball.DAO.Results;

[RequireComponent(typeof(UIPlayTween))]
public class BundleOpeningPanel : BasePanel
{
	#region Buttons

	[Header("Buttons")]
	public UIButton			collectButton;

	#endregion

	#region Labels
	
	[Header("Labels")]
	public UILabel			coinLabel;
	public UILabel			goldLabel;

	#endregion

	#region Tweens

	[Header("Tweens")]
	public UIPlayTween	playTween;

	#endregion

	public int	collectButtonInTweenGroup = 6;
	public int	collectButtonOutTweenGroup = 4;
	public int  boxIntroTweenGroup = 90;
	public int	titleRevealTweenGroup = 91;
	public int	bundleContentsRevealTweenGroup = 92;
	public int	collectCoinsTweenGroup = 93;
	public int	collectGoldTweenGroup = 94;
	public int	fadeOutTweenGroup = 105;

	protected PurchaseResult			purchaseResult;

	public BundleOpeningPanel()
	{
	}

	/// <summary>
	/// Gives the caller a listener on the collect button to wait on between Reveal and Collect.
	/// </summary>
	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		
		clickListener.Attach( collectButton );
	
		return clickListener;
	}

	/// <summary>
	/// Must be called before Collect, which reads the new balances from the stored result.
	/// </summary>
	public void SetResult( PurchaseResult result )
	{
		purchaseResult = result;

		SetCurrencies();
	}

	public IEnumerator Reveal()
	{
		yield return StartCoroutine( RevealBundle() );
	
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, collectButtonInTweenGroup, AnimationOrTween.Direction.Forward ) );
	}

	public IEnumerator Collect()
	{
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, collectButtonOutTweenGroup, AnimationOrTween.Direction.Forward ) );
		
		yield return StartCoroutine( CollectCoins() );
		yield return StartCoroutine( CollectGold() );

		yield return StartCoroutine( CollectItems() );

		yield return StartCoroutine( FadeOut() );
	}

	#region Utility Methods
	
	protected void SetNewCoinsValue( int value )
	{
		coinLabel.text = value.ToString();
	}

	protected void SetNewGoldValue( int value )
	{
		goldLabel.text = value.ToString();
	}

	#endregion

	#region Intro
	
	private IEnumerator RevealBundle()
	{
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, boxIntroTweenGroup, AnimationOrTween.Direction.Forward ) );
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, titleRevealTweenGroup, AnimationOrTween.Direction.Forward ) );
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, bundleContentsRevealTweenGroup, AnimationOrTween.Direction.Forward ) );
	}

	#endregion

	#region Collect

	protected virtual IEnumerator CollectCoins()
	{	
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, collectCoinsTweenGroup, AnimationOrTween.Direction.Forward ) );
		
		// The label changes only after the tween finishes, so the old amount stays visible while
		// it plays.
		SetNewCoinsValue( purchaseResult.balance.basic );	
	}

	protected virtual IEnumerator CollectGold()
	{		
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, collectGoldTweenGroup, AnimationOrTween.Direction.Forward ) );
		
		SetNewGoldValue( purchaseResult.balance.premium );
	}

	/// <summary>
	/// Does nothing beyond waiting one frame, and is left for subclasses to override.
	/// </summary>
	protected virtual IEnumerator CollectItems()
	{
		yield return null;
	}

	private IEnumerator FadeOut()
	{
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, fadeOutTweenGroup, AnimationOrTween.Direction.Forward ) );
	}

	#endregion

	private void SetCurrencies()
	{
		coinLabel.text = purchaseResult.oldBalance.basic.ToString();
		goldLabel.text = purchaseResult.oldBalance.premium.ToString();
	}
}
