/*
 * Places a league logo and sets its size and glow option.
 */
using UnityEngine;

public class LeagueLogoEntryLocator : MonoBehaviour
{
    public bool enableGlow;
    public LeagueLogoSize logoSize = LeagueLogoSize.Size512;
}
