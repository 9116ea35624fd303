/*
 * Runs the screen where the player picks one of several packs. ShowPacks rebuilds one
 * PackOpeningEntry per locator under the root that matches the sub-pack count, hides packs chosen
 * earlier and enables the others. CreateClickListener then listens only to the unchosen packs'
 * buttons. SelectPack records the choice and plays the select, dim and open tweens.
 * selectedContainers holds positions in allPacks and survives ShowPacks, so it excludes earlier
 * picks as long as packs are rebuilt in the same locator order.
 */
using System.Collections.Generic;
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;
using System;

public class PackSelector : MonoBehaviour 
{
    [Header("Tweens")]
    public UIPlayTween playTween;
    [Header("Pack Selection")]
    public GameObject packEntryPrefab;
    public GameObject packSelectionRoot;
    public GameObject packSelectionHeader;
    public GameObject packsRoot1;
    public GameObject packsRoot2;
    public GameObject packsRoot3;
    public GameObject packsRoot4;
    public GameObject packsRoot5;
    public GameObject packsRoot6;
    public GameObject packsRoot7;
    public GameObject packsRoot8;
    public GameObject packsRoot9;
    public GameObject packsRoot10;

    public int resetPackPositionsTweenGroup = 49;
    public int selectedPackTweenGroup = 50;
    public int unselectedPackTweenGroup = 51;
    public int unselectedPackFadedTweenGroup = 61;
    public int openPackTweenGroup = 52;
    public int beginPackSelectTweenGroup = 57;
    public int hidePackTweenGroup = 58;

    public int showCollectTweenGroup = 95;
    public int hideCollectTweenGroup = 96;

    [Header("Animation Timing")]
    public float showPackSelectionTime = .6f;
    public float packSelectedTime = 1.0f;
    public float showCollectButtonTime = .25f;

    /// <summary>
    /// This is the number of packs picked so far across rounds.
    /// </summary>
    public int SelectedCount 
    {
        get { return selectedContainers.Count; }
    }

    /// <summary>
    /// A child of the packs root counts as a locator when its name contains this prefix. The new
    /// entry goes under the locator's child with the name below.
    /// </summary>
    public string packLocatorPrefix = "PackLocator";
    public string packEntryRootName = "Offset";

    List<PackOpeningEntry> allPacks = new List<PackOpeningEntry>();
    List<PackOpeningRevealEntry> allRewards = new List<PackOpeningRevealEntry>();
    /// <summary>
    /// These are positions in allPacks, not container references, so they only stay valid if each
    /// rebuild lays packs out in the same order.
    /// </summary>
    List<int> selectedContainers = new List<int>();

    public IEnumerator ShowPacks(ItemContainerResult itemData)
    {
        CreatePacks(itemData);

        // The reset group plays before the begin group, so the packs return to their starting
        // positions before entering.
        PlayTweenHelper.PlayTweenGroup(playTween, resetPackPositionsTweenGroup, AnimationOrTween.Direction.Forward);
        PlayTweenHelper.PlayTweenGroup(playTween, beginPackSelectTweenGroup, AnimationOrTween.Direction.Forward);

        foreach(PackOpeningEntry poe in allPacks)
        {
            // A pack's position in the list is what gets matched against the stored picks.
            if (selectedContainers.Contains(allPacks.IndexOf(poe)))
            {
                playTween.tweenTarget = poe.gameObject;
                PlayTweenHelper.PlayTweenGroup(playTween, hidePackTweenGroup, AnimationOrTween.Direction.Forward);
                // Picked packs are hidden and their buttons turned off, so they cannot be chosen
                // twice.
                poe.selectPackButton.enabled = false;
            }
            else 
            {
                poe.selectPackButton.enabled = true;
            }
        }

        yield return new WaitForSeconds (showPackSelectionTime);
    }

    public IEnumerator SelectPack(PackOpeningEntry packEntry)
    {
        // The index is stored so later ShowPacks, CreateClickListener and SelectPack calls treat
        // this pack as used.
        selectedContainers.Add(allPacks.IndexOf(packEntry));

        playTween.tweenTarget = packEntry.LocatorRoot;
        PlayTweenHelper.PlayTweenGroup(playTween, selectedPackTweenGroup, AnimationOrTween.Direction.Forward);
        // The header plays the same selected group as the chosen pack.
        playTween.tweenTarget = packSelectionHeader;
        PlayTweenHelper.PlayTweenGroup(playTween, selectedPackTweenGroup, AnimationOrTween.Direction.Forward);

        foreach(PackOpeningEntry poe in allPacks)
        {
            if (poe != packEntry)
            {
                playTween.tweenTarget = poe.LocatorRoot;

                // Packs picked in earlier rounds use the faded variant, and all other packs use
                // the normal unselected group.
                if (selectedContainers.Contains(allPacks.IndexOf(poe)))
                {
                    PlayTweenHelper.PlayTweenGroup(playTween, unselectedPackFadedTweenGroup, AnimationOrTween.Direction.Forward);
                }
                else
                {
                    PlayTweenHelper.PlayTweenGroup(playTween, unselectedPackTweenGroup, AnimationOrTween.Direction.Forward);
                }
            }
        }

        // The target goes back to the chosen pack so the open tween after the wait plays on it.
        playTween.tweenTarget = packEntry.LocatorRoot;

        yield return new WaitForSeconds (packSelectedTime);

        PlayTweenHelper.PlayTweenGroup(playTween, openPackTweenGroup, AnimationOrTween.Direction.Forward);

        // The target is reset so later plays do not go to the opened pack by default.
        playTween.tweenTarget = this.gameObject;
    }

    public RewardTier Tier(ItemContainerResult itemContainer)
    {
        // The container is matched by reference against the ones stored by PackOpeningEntry.Init,
        // so it must come from the data passed to ShowPacks.
        return allPacks.Find(pack => pack.ItemContainer == itemContainer).RewardTier;
    }

    public ClickListener CreateClickListener()
    {
        ClickListener listener = new ClickListener();

        foreach (PackOpeningEntry pack in allPacks)
        {
            if (selectedContainers.Contains(allPacks.IndexOf(pack)))
            {
                continue;
            }

            // Only unpicked packs are attached, so clicks on used packs are not reported.
            listener.Attach(pack.selectPackButton);
        }

        return listener;
    }

    private void CreatePacks(ItemContainerResult itemData)
    {
        // With no sub-containers the method returns before clearing, so any packs from an earlier
        // round stay as they were.
        if (NoPacks(itemData))
        {
            Debug.LogError("Pack Opening selection requested but no pack display item was provided.");
            return;
        }

        ClearAllPacks();
        ClearAllRewards();

        // The layout is chosen by pack count, so 3 sub-containers activate packsRoot3.
        GameObject packsRoot = GetPacksRoot(itemData.subContainers.Count);
        packsRoot.SetActive(true);

        // Direct children are visited in hierarchy order, and that order decides which
        // sub-container each locator gets.
        foreach (Transform locator in packsRoot.transform)
        {
            if (!locator.gameObject.name.Contains(packLocatorPrefix))
            {
                continue;
            }

            Transform entryOffset = locator.FindChild(packEntryRootName);

            if (entryOffset == null)
            {
                Debug.LogError("Missing Offset child game object for locator: " + packsRoot.gameObject.name + "/" + locator.gameObject.name);
                continue;
            }

            // subContainers is read by allPacks.Count, so the nth valid locator gets the nth
            // sub-container. Locators without an Offset child are skipped and do not use up an
            // index.
            PackOpeningEntry existingEntry = CreatePackEntry(itemData.subContainers[allPacks.Count], entryOffset.gameObject);
            existingEntry.LocatorRoot = locator.gameObject;
            allPacks.Add(existingEntry);
        }
    }

    private bool NoPacks(ItemContainerResult itemData)
    {
        return itemData.subContainers == null || itemData.subContainers.Count == 0;
    }

    private void ClearAllPacks()
    {
        foreach(PackOpeningEntry en in allPacks)
        {
            Destroy(en.gameObject);
        }

        allPacks.Clear();
    }

    private void ClearAllRewards()
    {
        foreach(PackOpeningRevealEntry en in allRewards)
        {
            Destroy(en.gameObject);
        }

        allRewards.Clear();        
    }

    private GameObject GetPacksRoot(int packCount)
    {
        // Counts 1 to 10 map straight to a layout. Any other count logs an error and falls back to
        // the 10-pack layout.
        switch(packCount)
        {
            case 1:
                return packsRoot1;
            case 2:
                return packsRoot2;
            case 3:
                return packsRoot3;
            case 4:
                return packsRoot4;
            case 5:
                return packsRoot5;
            case 6:
                return packsRoot6;
            case 7:
                return packsRoot7;
            case 8:
                return packsRoot8;
            case 9:
                return packsRoot9;
            case 10:
                return packsRoot10;
            default:
                Debug.LogError("Unsupported number of packs for PackOpeningPanel: " + packCount + " packs");
                return packsRoot10;
        }
    }

    private PackOpeningEntry CreatePackEntry(ItemSubContainerResult subContainer, GameObject parent)
    {
        GameObject pack = NGUITools.AddChild(parent, packEntryPrefab);
        PackOpeningEntry entry = pack.GetComponent<PackOpeningEntry>();
        entry.Init(subContainer);
        return entry;
    }
}
