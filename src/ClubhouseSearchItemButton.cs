/*
 * Links a search result button back to the result entry it belongs to.
 */
using UnityEngine;

public class ClubhouseSearchItemButton : MonoBehaviour
{
    public ClubhouseSearchResultEntry entry;
}
