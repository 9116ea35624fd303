/*
 * Tags a member action button with its action, accept, deny or boot, and the member it targets.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhouseMemberButton : MonoBehaviour
{
    public enum ButtonState
    {
        Accept, Deny, Boot
    }

    public ButtonState state;
    public ClubhouseMemberResult Member;

}
