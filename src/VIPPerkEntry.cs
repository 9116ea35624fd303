/*
 * Row for one VIP perk: Init sets the icon and description from the result and, when asked, plays
 * the font alpha tween group to show the perk faded.
 */
using Baseball.DAO.Results;
using UnityEngine;


public class VIPPerkEntry : MonoBehaviour
{
    [Header("Textures")]
    public BundleTexture icon;

    [Header("Labels")]
    public UILabel description;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int fontAlphaTweenGroup = 1;

    public void Init(VIPPerkResult result, bool showPerksFaded)
    {
        icon.SetItemType(result.assetUrl);
        description.text = result.description;

        if (showPerksFaded) ShowFaded();
    }

    private void ShowFaded()
    {
        PlayTweenHelper.PlayTweenGroup(playTween, fontAlphaTweenGroup, AnimationOrTween.Direction.Forward);
    }
}
