/*
 * Init shows the currency label in currencyLabelColor with the count as its text, and replaces the
 * button caption only for a non-empty buttonText, so the default "" keeps the existing caption.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class BoostCurrencyButton : MonoBehaviour
{
    #region Public

    public UIButton button;
    public UILabel buttonLabel;
    public UILabel currencyLabel;
    public Color currencyLabelColor = Color.blue;

    #region Public Methods

    public void Init(int count, string url, string buttonText = "")
    {
        currencyLabel.gameObject.SetActive(true);
        currencyLabel.color = currencyLabelColor;
        currencyLabel.text = count.ToString();

        if (!string.IsNullOrEmpty(buttonText))
        {
            buttonLabel.text = buttonText;
        }
    }

    #endregion

    #endregion
}
