/*
 * Fills the child named Grid with one logo entry per given definition, each marked locked or
 * unlocked. It highlights the entry whose sku matches the given one, or the active user's team
 * logo sku when the given one is null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class TeamLogoContainerEntry : MonoBehaviour
{
	public GameObject choiceEntryPrefab;
	
	public void InitLogos(List<TeamLogoDefResult> logosToContain, string logoSku)
	{
		FillLogoContainer(logosToContain, logoSku);
	}

	void FillLogoContainer(List<TeamLogoDefResult> logosToContain, string logoSku)
	{
		var container = transform.FindChild("Grid").gameObject;
		var activeSku = !string.IsNullOrEmpty(logoSku) ? logoSku : ApplicationSession.Instance.activeUser.team.logoSku;
		foreach (var logo in logosToContain)
		{
			var entryGo = NGUITools.AddChild(container.gameObject, choiceEntryPrefab);
			entryGo.name = "Logo_" + logo.sku;
			var entry = entryGo.GetComponent<TeamLogoEntry>();
			entry.Init(logo, IsLogoDefLocked(logo));
			if (activeSku.Equals(logo.sku))
			{
				entry.SetHighlighted(true);
			}

		}
	}

	static bool IsLogoDefLocked(TeamLogoDefResult logoDef)
	{
		// Simple logos are never locked. Any other type is locked unless its sku is among the
		// session's unlocked team logos.
		if (logoDef.logoType == TeamLogoType.Simple)
		{
			return false;
		}
		
		var unlockedLogoSkus = ApplicationSession.Instance.teamLogos.Select(s => s.sku).ToList();
		return !unlockedLogoSkus.Contains(logoDef.sku);
	}
}
