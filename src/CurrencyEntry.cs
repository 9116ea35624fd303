/*
 * Shows one currency amount in a menu, with a button that is enabled or disabled by testing caller
 * flags against referenceFlag. For VIP users it can also show a VIP indicator; SetVIPIndicators
 * creates that indicator, and SetValue updates it afterwards.
 */
using UnityEngine;



public class CurrencyEntry : MonoBehaviour
{
    public MenuNavCommand.CurrencyFlags referenceFlag;

    [Header("Display")]
    public CurrencyType type;
    public UIButton button;
    public UILabel label;
    public GameObject background;
    public UIWidget visibility;

    [Header("VIP")]
    public GameObject vipLocator;
    public GameObject vipStretchObject;

    [Header("Prefabs")]
    public GameObject vipIndicatorPrefab;

    /// <summary>
    /// Created lazily by SetVIPIndicators and stays null for non-VIP users or when no locator is
    /// assigned.
    /// </summary>
    private VIPIndicator vipIndicator;

    /// <summary>
    /// Creates the indicator once under vipLocator, then reinitializes it on every call, using the
    /// stretch object when one is set.
    /// </summary>
    public void SetVIPIndicators()
    {
        if (!VIPLogic.IsVIP || vipLocator == null)
        {
            return;
        }
        if (vipIndicator == null)
        {
            GameObject indicatorGameObject = NGUITools.AddChild(vipLocator, vipIndicatorPrefab);
            vipIndicator = indicatorGameObject.GetComponent<VIPIndicator>();
        }
        if (vipStretchObject != null)
        {
            vipIndicator.Init(vipStretchObject);
        }
        else
        {
            vipIndicator.Init();
        }
    }

    public void SetValue(string amount)
    {
        label.text = amount;

        // The level is refreshed only if SetVIPIndicators has already created the indicator.
        if (vipIndicator != null)
        {
            vipIndicator.UpdateLevel();
        }
    }

    public void UpdateButton(MenuNavCommand.CurrencyFlags buttonFlags)
    {
        bool isEnabled = MenuNavCommand.TestCurrencyFlag(buttonFlags, referenceFlag);
        button.isEnabled = isEnabled;
        // The background is shown only while the button is enabled.
        background.SetActive(isEnabled);
    }

    public void HideEntry()
    {
        // Hides the entry by setting its alpha to zero; the GameObject stays active, and this
        // class has no call that restores the alpha.
        visibility.alpha = 0;
    }
}
