/*
 * Shows one of four readiness markers for a player, chosen by the level CombineLogic returns. It
 * is a serializable plain class, so it is embedded in another component and edited in the
 * inspector rather than attached to a GameObject.
 */
using Baseball.DAO.Results;
using System;
using UnityEngine;

[Serializable]
public class UpgradeReadiness
{
    public GameObject readinessParent;
    public GameObject readiness1;
    public GameObject readiness2;
    public GameObject readiness3;
    public GameObject readiness4;

    [HideInInspector]
    public float upgradeReadiness;

    public CombineLogic.UpgradeReadyLevel upgradeReadinessLevel;

    public void Init(PlayerResult player)
    {
        // All four markers are hidden first, so a level outside Level1–Level4 shows none, and a
        // repeated Init never leaves two markers on.
        ResetTiers();

        upgradeReadinessLevel = CombineLogic.GetUpgradeReadyLevel(player);

        switch (upgradeReadinessLevel)
        {
            case CombineLogic.UpgradeReadyLevel.Level1:
                readiness1.SetActive(true);
                break;
            case CombineLogic.UpgradeReadyLevel.Level2:
                readiness2.SetActive(true);
                break;
            case CombineLogic.UpgradeReadyLevel.Level3:
                readiness3.SetActive(true);
                break;
            case CombineLogic.UpgradeReadyLevel.Level4:
                readiness4.SetActive(true);
                break;
        }
    }

    private void ResetTiers()
    {
        readiness1.SetActive(false);
        readiness2.SetActive(false);
        readiness3.SetActive(false);
        readiness4.SetActive(false);
    }
}
