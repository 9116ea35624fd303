/*
 * Shows a league division's logo, its division badge and an optional glow, each loaded as a
 * texture from a bundle URL. Create spawns the prefab from Resources under a locator and applies
 * the locator's size and glow setting. Init hides all three textures and then starts the loads.
 * Each callback assigns its texture and shows its object, so the pieces appear as they arrive and
 * a piece with no URL stays hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeagueLogoEntry : MonoBehaviour
{
    public UITexture leagueLogo;
    public UITexture leagueLogoGlow;
    public UITexture division;

    public static LeagueLogoEntry Create(LeagueDivision leagueDivision, LeagueLogoEntryLocator locator)
    {
        GameObject logoObj = NGUITools.AddChild(locator.gameObject, GetPrefab());

        LeagueLogoEntry logoEntry = logoObj.GetComponent<LeagueLogoEntry>();
        logoEntry.Init(leagueDivision, locator.logoSize, locator.enableGlow);

        return logoEntry;
    }

    private static GameObject GetPrefab()
    {
        // The Resources path is built from the class name, so the prefab must be named
        // LeagueLogoEntry under PanelSubObjects.
        string prefabName = "PanelSubObjects/" + typeof(LeagueLogoEntry).Name;

        return Resources.Load<GameObject>(prefabName);
    }

    public void Init(LeagueDivision leagueDivision, LeagueLogoSize size, bool enableGlow)
    {
        leagueLogo.gameObject.SetActive(false);
        leagueLogoGlow.gameObject.SetActive(false);

        if (division != null)
        {
            division.gameObject.SetActive(false);
        }

        LoadMainImage(leagueDivision, size);
        LoadDivisionImage(leagueDivision, size);

        if (enableGlow == true)
        {
            LoadGlowImage(leagueDivision, size);
        }
    }

    private void LoadMainImage(LeagueDivision leagueDivision, LeagueLogoSize size)
    {
        string url = LeagueLogoLogic.GetLeagueLogoUrl(leagueDivision, size, false);

        if (url != null)
        {
            ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(url), HandleImageLoaderResultMain);
        }
    }

    private void HandleImageLoaderResultMain(string url, Texture2D texture)
    {
        leagueLogo.mainTexture = texture;
        leagueLogo.gameObject.SetActive(true);
    }

    private void LoadDivisionImage(LeagueDivision leagueDivision, LeagueLogoSize size)
    {
        // Hall of Fame has no division badge, so its badge object stays hidden.
        if (leagueDivision == LeagueDivision.HallOfFame)
        {
            return;
        }

        string url = LeagueLogoLogic.GetDivisionLogoUrl(leagueDivision, size);

        if (url != null)
        {
            ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(url), HandleImageLoaderResultDivision);
        }
    }

    private void HandleImageLoaderResultGlow(string url, Texture2D texture)
    {
        leagueLogoGlow.mainTexture = texture;
        leagueLogoGlow.gameObject.SetActive(true);
    }

    private void LoadGlowImage(LeagueDivision leagueDivision, LeagueLogoSize size)
    {
        string url = LeagueLogoLogic.GetLeagueLogoUrl(leagueDivision, size, true);

        if (url != null)
        {
            ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(url), HandleImageLoaderResultGlow);
        }
    }

    private void HandleImageLoaderResultDivision(string url, Texture2D texture)
    {
        // division is optional on the prefab, so the callback checks it just as Init does.
        if (division != null)
        {
            division.mainTexture = texture;
            division.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Unregisters this component from the image loader; it is the owner passed to every Load call.
    /// </summary>
    private void OnDestroy()
    {
        ImageLoader.instance.Remove(this);
    }
}
