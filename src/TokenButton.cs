/*
 * Sets up a purchase button in one of two modes: the player's token balance with an item icon, or
 * a currency cost with a currency icon. The params overload chooses the mode from balance > 0 and
 * builds the matching icon URL, then the second overload stores the mode and count and switches
 * sections, textures and labels. DecrementCount lowers the shown token count, plays a fade and
 * calls back when the fade ends; the coroutine form yields until that callback has run. In
 * currency mode the callback runs at once and nothing changes.
 */
using System;
using System.Collections;
using UnityEngine;

public class TokenButton : MonoBehaviour
{
    public GameObject tokenSection;
    public GameObject buySection;
    public UIButton button;
    public UILabel buttonLabel;
    public UILabel currencyLabel;
    public UILabel tokenLabel;
    public UrlTexture tokenTexture;
    public UrlTexture currencyTexture;
    public Color tokenLabelColor = Color.blue;
    public TweenAlpha decrementCountAlpha;

    /// <summary>
    /// Set by Init and read by DecrementCount, so Init must run before any decrement.
    /// </summary>
    bool hasTokens;
    int count;

    public void Init(TokenButtonParams buttonParams)
    {
        // These locals hide the fields of the same names; the fields are set only in the other
        // Init.
        var hasTokens = buttonParams.balance > 0;
        // With balance 3 and cost 50 the button shows 3 with an item icon; with balance 0 it shows
        // 50 with a currency icon.
        var count = hasTokens ? buttonParams.balance : buttonParams.cost;
        string url;
        if (hasTokens)
        {
            url = RewardLogic.GetItemTextureUrl(buttonParams.itemType, buttonParams.itemSize, false);
        }
        else
        {
            url = RewardLogic.GetCurrencyTextureUrl(buttonParams.currencyType, buttonParams.currencyStackSize, false);
        }
        Init(count, url, hasTokens);
    }

    public void Init(int count, string url, bool hasTokens, string buttonText = "")
    {
        this.hasTokens = hasTokens;
        this.count = count;
        if (hasTokens)
        {
            SetForTokens(count, url, buttonText);
        }
        else
        {
            SetForCoins(count, url, buttonText);
        }
        if (!string.IsNullOrEmpty(buttonText))
        {
            buttonLabel.text = buttonText;
        }
    }

    /// <summary>
    /// The lambda captures isPlaying, so the loop yields one frame at a time until the tween's
    /// finish callback clears it.
    /// </summary>
    public IEnumerator DecrementCountWaitingForAnimationToFinish()
    {
        bool isPlaying = true;
        DecrementCount(() =>
        {
            isPlaying = false;
        });
        while (isPlaying)
        {
            yield return null;
        }
    }

    public void DecrementCount(Action callback)
    {
        if (!hasTokens)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // Pre-decrement updates the field and the label together: a count of 3 becomes 2 and the
        // label shows "2".
        tokenLabel.text = (--count).ToString();

        // The final true adds the delegate as one-shot, so it is removed after it fires and
        // callbacks from earlier decrements do not pile up.
        EventDelegate.Add(decrementCountAlpha.onFinished, () =>
        {
            if (callback != null)
            {
                callback();
            }
        }, true);
        decrementCountAlpha.PlayForward();
    }

    public void DisableButton()
    {
        button.isEnabled = false;
    }

    public void EnableButton()
    {
        button.isEnabled = true;
    }

    #region Private Methods
    void SetForTokens(int count, string url, string buttonText)
    {
        SetTokenVisuals(url);
        SetTokenTexts(count, buttonText);
    }

    void SetForCoins(int count, string url, string buttonText)
    {
        SetCoinVisuals(url);
        SetCoinTexts(count, buttonText);
    }

    /// <summary>
    /// tokenTexture and currencyLabel are used without null checks and must be assigned; the
    /// section, currency texture and token label are optional.
    /// </summary>
    void SetTokenVisuals(string url)
    {
        tokenTexture.SetItemType(url);
        if (tokenSection != null)
        {
            tokenSection.SetActive(true);
        }
        if (currencyTexture != null)
        {
            currencyTexture.gameObject.SetActive(false);
        }
        if (tokenLabel != null)
        {
            tokenLabel.color = tokenLabelColor;
        }

        tokenTexture.gameObject.SetActive(true);
        currencyLabel.gameObject.SetActive(false);
    }

    void SetTokenTexts(int count, string buttonText)
    {
        tokenLabel.text = count.ToString();
        if (!string.IsNullOrEmpty(buttonText))
        {
            buttonLabel.text = buttonText;
        }
    }

    /// <summary>
    /// Here too tokenTexture and currencyLabel must be assigned, while buySection and
    /// currencyTexture may be left empty.
    /// </summary>
    void SetCoinVisuals(string url)
    {
        if (buySection != null)
        {
            buySection.SetActive(true);
        }
        if (currencyTexture != null)
        {
            currencyTexture.gameObject.SetActive(true);
            currencyTexture.SetItemType(url);
        }
        tokenTexture.gameObject.SetActive(false);
        currencyLabel.gameObject.SetActive(true);
    }

    void SetCoinTexts(int count, string buttonText)
    {
        currencyLabel.text = count.ToString();
        if (!string.IsNullOrEmpty(buttonText))
        {
            buttonLabel.text = buttonText;
        }
    }

    #endregion Private Methods

    /// <summary>
    /// Input for the params overload of Init; balance decides the mode, and the item or currency
    /// fields build the icon URL.
    /// </summary>
    public class TokenButtonParams
    {
        public int balance;
        public int cost;
        public string url;
        public bool useToken;
        public ItemType itemType;
        public ItemSize itemSize;
        public CurrencyType currencyType;
        public CurrencyStackSize currencyStackSize;
    }
}
