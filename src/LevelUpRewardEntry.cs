/*
 * Level-up reward tile built on ItemEntry, using its reward and glow textures and its name and
 * value labels. Both Init overloads fill the same fields, one from a level-up unlock and one from
 * an item result. The tween methods play a group on playTween, and one of them waits for it to
 * finish.
 */
using Baseball.DAO.Results;
using System.Collections;
using UnityEngine;

public class LevelUpRewardEntry : ItemEntry
{
	public UIPlayTween  playTween;
	public TweenPosition enterTween;
    public TweenTransform consumeTween;
    private bool isPlaying;
	
    public void Init(LevelUpUnlockResult unlock)
    {
        var levelUpItemResult = ItemResult.CreateFromLevelUpUnlock(unlock);
        rewardTexture.SetItemResult(levelUpItemResult, unlock.assetUrl);
        rewardGlowTexture.SetItemResult(levelUpItemResult, true);
        nameLabel.text = unlock.displayName;
        valueLabel.text = unlock.quantity.ToString();
    }

    public void Init(ItemResult item)
    {
        rewardTexture.SetItemResult(item, item.assetUrl);
        rewardGlowTexture.SetItemResult(item, true);
        nameLabel.text = item.displayName;
        valueLabel.text = item.quantity.ToString();
    }

	public void PlayTween(int tweenGroup)
	{
		playTween.tweenGroup = tweenGroup;
		playTween.Play( true );
	}

    /// <summary>
    /// isPlaying is cleared by the onFinished callback, and the loop yields once per frame until
    /// then, so callers can yield on this to wait for the tween.
    /// </summary>
    public IEnumerator PlayTweenAndWait(int tweenGroup)
    {
        playTween.tweenGroup = tweenGroup;
        isPlaying = true;
        EventDelegate.Add(playTween.onFinished,
            new EventDelegate.Callback(
                () =>
                {
                    isPlaying = false;
                }
                ));
        playTween.Play(true);

        while (isPlaying)
        {
            yield return null;
        }
    }
}
