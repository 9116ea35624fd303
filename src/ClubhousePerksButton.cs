/*
 * Purchase button for one perk entry. It holds the entry, ability and clubhouse given by Init, and
 * toggles its look through every UIButtonColor found in its children.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhousePerksButton : MonoBehaviour
{
    public UIButton button;
    public ClubhousePerkEntry entry;
    public PlayerAbilityId playerAbility;
    public ClubhouseResult clubhouse;

    /// <summary>
    /// Collected once on wake, so button colors added later are not affected by Enable or Disable.
    /// </summary>
    private UIButtonColor[] allButtonColors;
    
    private void Awake()
    {
        allButtonColors = GetComponentsInChildren<UIButtonColor>();
    }

    public void Init(ClubhousePerkEntry entry, PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
    {
        this.entry = entry;
        this.playerAbility = playerAbility;
        this.clubhouse = clubhouse;
    }

    public void Enable()
    {
        button.isEnabled = true;
        SetButtonColors(true);
    }

    /// <summary>
    /// Greys out the colors and removes the 2D box collider so the button stops receiving clicks.
    /// </summary>
    public void Disable()
    {
        SetButtonColors(false);
        Destroy(button.GetComponent<BoxCollider2D>());
    }
    
    private void SetButtonColors(bool enabled)
    {
        for (var i = 0; i < allButtonColors.Length; i++)
        {
            allButtonColors[i].SetState(enabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
        }
    }
}
