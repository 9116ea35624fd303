/*
 * ClubhouseResult holds a clubhouse's identity, texts, access type, member count, bank, goal and
 * six perk levels, three for batting and three for pitching. ClubhouseSearchResult lists
 * clubhouses but derives from MonoBehaviour, not BaseResult, so it is a Unity component.
 */
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;

namespace Baseball.DAO.Results
{
    public class ClubhouseResult : BaseResult
    {
        public long id;
        public string identifier;
        public string name;
        public string description;
        public string message;
        public string logoSku;
        public ClubhouseAccessType accessType;
        public int memberCount;
        public int bankBalance;
        public ClubhouseGoalResult goal;
        public int battingVisionPerkLevel;
        public int battingPowerPerkLevel;
        public int battingLuckPerkLevel;
        public int pitchingFocusPerkLevel;
        public int pitchingSpeedPerkLevel;
        public int pitchingMojoPerkLevel;
    }

    public class ClubhouseSearchResult : MonoBehaviour
    {
        public List<ClubhouseResult> clubhouses;
    }
}
