/*
 * Holds a recruit-more label and a store button, with no behaviour.
 */
using UnityEngine;

public class RosterRecruitMoreEntry : MonoBehaviour
{
    public UILabel recruitMoreLabel;
    public UIButton storeButton;
}
