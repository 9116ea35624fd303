/*
 * Draws an item on a main texture and, on request, a glow texture. The main texture is always set
 * without glow. The glow texture is only set through SetTextureWithGlow, and each texture is
 * skipped when unassigned.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ItemBaseEntry : MonoBehaviour
{
    [Header("Textures")]
    public RewardTexture itemTexture;
    public RewardTexture itemGlowTexture;

    public void SetTextureWithGlow(ItemResult item)
    {
        SetTexture(item, true);
    }

    public void SetTexture(ItemResult item)
    {
        // The public overload does nothing at all when itemTexture is unassigned.
        if(itemTexture != null)
        {
            SetTexture(item, false);
        }
    }

    private void SetTexture(ItemResult item, bool glow)
    {
        if(itemTexture != null)
        {
            itemTexture.SetItemResult(item, false);
        }

        if(glow && itemGlowTexture != null)
        {
            itemGlowTexture.SetItemResult(item, glow);
        }
    }
}
