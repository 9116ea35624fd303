/*
 * Game-time view of a player that adds career and in-game hit and at-bat tallies and a buff list
 * to PlayerBase. The derived properties are marked XmlIgnore, so they are computed on each read
 * and never written to XML.
 */
using System;
using System.Collections.Generic;
using Baseball.DAO.Results;
using System.Xml.Serialization;
using UnityEngine;

namespace Baseball.DAO.Game
{
    public class GamePlayer
        : PlayerBase
    {
        public Int32 careerHits;
        public Int32 careerAtBats;
        public Int32 gameHits;
        public Int32 gameAtBats;

        public List<BuffEffectResult> buffs;

        [XmlIgnore]
        public override Boolean IsStreakActive
        {
            // Any state other than None counts as an active streak.
            get { return streakState != PlayerStreakState.None; }
        }

        [XmlIgnore]
        public Int32 Hits
        {
            // Hits come from three sources: career totals, game counters and the inherited
            // battingStats. For example, 120 + 2 + 1 gives 123.
            get { return careerHits + gameHits + battingStats.hits; }
        }

        [XmlIgnore]
        public Int32 AtBats
        {
            get { return careerAtBats + gameAtBats + battingStats.atBats; }
        }

        public GamePlayer()
            : base()
        {
        }
    }
}
