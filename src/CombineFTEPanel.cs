/*
 * Holds the tutorial overlays for the combine screen, one set for new users and a "B" set for
 * existing users. Each method shows or hides one overlay and nothing else. The order of steps, and
 * which set is used, is left entirely to the caller.
 */
using UnityEngine;

public class CombineFTEPanel : BasePanel
{
    [Header("New User FTE")]
    public GameObject selectPlayerType;
    public GameObject selectPlayer;
    public GameObject combine;
    public GameObject upgradePercentage;
    /// <summary>
    /// The tap-trade and upgrade-percentage overlays have no existing-user counterpart.
    /// </summary>
    public GameObject tapTradeButton;

    [Header("Existing User FTE")]
    public GameObject selectPlayerTypeB;
    public GameObject selectPlayerB;
    public GameObject combineB;

    public static CombineFTEPanel Create()
    {
        return PanelHelper.Create<CombineFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void SelectPlayerType(bool show)
    {
        selectPlayerType.SetActive(show);
    }

    public void SelectPlayerTypeExistingUser(bool show)
    {
        selectPlayerTypeB.SetActive(show);
    }

    public void SelectPlayer(bool show)
    {
        selectPlayer.SetActive(show);
    }

    public void SelectPlayerExistingUser(bool show)
    {
        selectPlayerB.SetActive(show);
    }

    public void Combine(bool show)
    {
        combine.SetActive(show);
    }

    public void CombineExistingUser(bool show)
    {
        combineB.SetActive(show);
    }

    public void UpgradePercentage(bool show)
    {
        upgradePercentage.SetActive(show);
    }

    public void TapTradeButton(bool show)
    {
        tapTradeButton.SetActive(show);
    }
}
