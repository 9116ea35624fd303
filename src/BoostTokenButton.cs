/*
 * Drives a token button. Init stores the count, shows it in tokenLabel, loads the token image for
 * url through tokenTexture and sets the caption when buttonText is non-empty. DecrementCount
 * lowers the stored count, shows the new value and plays decrementCountAlpha, running the caller's
 * callback when that tween finishes.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class BoostTokenButton : MonoBehaviour
{
    #region Public

    public UIButton button;
    public UILabel buttonLabel;
    public UILabel tokenLabel;
    public UrlTexture tokenTexture;
    public TweenAlpha decrementCountAlpha;
    public Color tokenLabelColor = Color.blue;

    #region Public Methods

    public void Init(int count, string url, string buttonText = "")
    {
        this.count = count;
        if (tokenLabel != null)
        {
            tokenLabel.color = tokenLabelColor;
        }
        tokenLabel.text = count.ToString();

        if (!string.IsNullOrEmpty(buttonText))
        {
            buttonLabel.text = buttonText;
        }

        tokenTexture.SetItemType(url);
        if (!string.IsNullOrEmpty(buttonText))
        {
            buttonLabel.text = buttonText;
        }
    }

    public void DecrementCount(System.Action callback)
    {
        tokenLabel.text = (--count).ToString();
        // Registered as one-shot, so each call's callback runs once and is not repeated by later
        // plays of the tween.
        EventDelegate.Add(decrementCountAlpha.onFinished, () =>
        {
            if (callback != null)
            {
                callback();
            }
        }, true);
        decrementCountAlpha.PlayForward();
    }

    #endregion

    #endregion

    #region Private

    private int count;

    #endregion
}
