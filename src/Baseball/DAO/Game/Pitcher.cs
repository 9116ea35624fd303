/*
 * Plain data holder for one pitcher's id, specialization, pitch count, fatigue and energize value;
 * it has no behaviour.
 */
using Newtonsoft.Json;

namespace Baseball.DAO.Game
{
    public class Pitcher
    {
        public long playerId;
        public PlayerSpecialization specialization;
        public int pitchesThrown;
        public double fatigue;
        public double energizeValue;
    }
}
