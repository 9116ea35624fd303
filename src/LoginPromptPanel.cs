/*
 * Fills a promotional prompt from a LoginPromptResult. Init sets the header texts and the remote
 * image, then adds an optional discount sticker, one grid row per prompt item and an optional
 * countdown timer. It also sets the link button's text and the header and gradient colours. The
 * store and close buttons are the only click targets. FadeOut plays the exit tween group and
 * returns when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class LoginPromptPanel : BasePanel
{
	[Header("Prefabs")]
	public GameObject discountPrefab;
	public GameObject timerPrefab;
	public GameObject itemPrefab;

	[Header("Labels")]
	public UILabel title;
	public UILabel subTitle;
	public UILabel titleHeader;
	public UILabel description;

	[Header("Buttons")]
	public UIButton storeButton;
	public UIButton closeButton;

	[Header("ButtonLabels")]
	public UILabel linkButtonLabel;

	[Header("Textures")]
	public UrlTexture texture;

    [Header("BackgroundGradients")]
    public UISprite titleBackground;
    public UISprite mainContentBackground;
    public UISprite mainContentHorizontalGradient;
    public UISprite mainContentVerticalGradient;

	[Header("ScrollView")]
	public UIScrollView scrollView;
	public UIGrid grid;
    public UISprite scrollViewBackground;

	[Header("Discount")]
	public GameObject discountLocator;

	[Header("Timer")]
	public GameObject timerLocator;

	[Header("Tweens")]
	public UIPlayTween playTween;
	public Int32 exitTweenGroup = 1;

	public static LoginPromptPanel Create()
	{
		return PanelHelper.Create<LoginPromptPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public new ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();

		clickListener.Attach(storeButton);
		clickListener.Attach(closeButton);

		return clickListener;
	}

	public void Init(LoginPromptResult result)
	{
		SetHeaderLabels(result);
		SetTexture(result);
		SetDiscount(result);
		CreateEntries(result);
		SetTimer(result);
		SetButtonLabel(result);
        SetDynamicGradients(result);
	}

    public IEnumerator FadeOut()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, exitTweenGroup, AnimationOrTween.Direction.Forward));
    }

	void SetHeaderLabels(LoginPromptResult result)
	{
		title.text = result.title;
		subTitle.text = result.subheading1;
		titleHeader.text = result.subheading2;
		description.text = result.subheading3;
	}

	void SetTexture(LoginPromptResult result)
	{
		// LoginPromptLogic turns the result's assetUrl into the image URL before it is handed to
		// the texture.
		String imageUrl = LoginPromptLogic.GetLoginPromptImageUrl(result.assetUrl);
		texture.SetItemType(imageUrl);
	}

	void SetDiscount(LoginPromptResult result)
	{
		// A zero or negative discount adds no sticker.
		if(result.discount <= 0)
		{
			return;
		}

		GameObject discountObject = NGUITools.AddChild(discountLocator, discountPrefab);
		DiscountSticker sticker = discountObject.GetComponent<DiscountSticker>();

		// The sticker is initialised only if the added prefab carries a DiscountSticker component.
		if(sticker != null)
		{
			sticker.Init(result.discount, result.discountColor);
		}
	}

	void CreateEntries(LoginPromptResult result)
	{
		foreach(PromptItem item in result.items)
		{
			GameObject entryObject = NGUITools.AddChild(grid.gameObject, itemPrefab);
			LoginPromptEntry entry = entryObject.GetComponent<LoginPromptEntry>();

			entry.Init(item);
		}

		// Started once, after all item rows have been added to the grid.
		StartCoroutine(OneTick(grid));
	}

	void SetTimer(LoginPromptResult result)
	{
		// A timer is added only when showTimer is set. endsOn is passed as its end time, with the
		// warning style and a multi-day duration type.
		if(!result.showTimer)
		{
			return;
		}

		GameObject timerObject = NGUITools.AddChild(timerLocator, timerPrefab);
		TimerEntry timer = timerObject.GetComponent<TimerEntry>();
		timer.Init(TimerEntry.TimerType.Warning, result.endsOn, TimerEntry.OriginalDurationSpanType.MultipleDays);
	}

	void SetButtonLabel(LoginPromptResult result)
	{
		linkButtonLabel.text = result.linkText;
	}

    void SetDynamicGradients(LoginPromptResult result)
    {
        // The header colour is a plain hex string, while each of the four gradient sprites takes
        // colour and alpha pairs.
        titleBackground.color = ColorHelper.HexToColor(result.headerColor);

        SetDynamicGradient(mainContentBackground, result.gradients.backgroundMainGradient);
        SetDynamicGradient(mainContentHorizontalGradient, result.gradients.backgroundHorizontalGradient);
        SetDynamicGradient(mainContentVerticalGradient, result.gradients.backgroundVerticalGradient);
        SetDynamicGradient(scrollViewBackground, result.gradients.itemsGradient);
    }

    void SetDynamicGradient(UISprite sprite, DynamicGradient dynamicColor)
    {
        // A missing gradient leaves the sprite with whatever colours it already has.
        if(dynamicColor == null)
        {
            return;
        }

        // Main, gradientTop and gradientBottom each carry their own hex colour and alpha, which
        // are converted separately.
        sprite.color = ColorHelper.HexToColorWithAlpha(dynamicColor.main.color, dynamicColor.main.alpha);
        sprite.gradientTop = ColorHelper.HexToColorWithAlpha(dynamicColor.gradientTop.color, dynamicColor.gradientTop.alpha);
        sprite.gradientBottom = ColorHelper.HexToColorWithAlpha(dynamicColor.gradientBottom.color, dynamicColor.gradientBottom.alpha);
    }
}
