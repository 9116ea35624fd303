/*
 * Back-reference to a PitcherSlotEntry; the filled-slot Init assigns it.
 */
using UnityEngine;

public class PitcherSlotIdentifier : MonoBehaviour
{
    public PitcherSlotEntry entry;
}
