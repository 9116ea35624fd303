/*
 * Extends VirtualGoodResult with the rank, role, position and specialization a player pack
 * targets.
 */
using UnityEngine;

namespace Baseball.DAO.Results
{
    public class PositionalPlayerPackDefResult : VirtualGoodResult
    {
        public PlayerRank rank;
        public PlayerRole role;
        public PlayerPosition position;
        public PlayerSpecialization specialization;

        public PositionalPlayerPackDefResult()
        {
        }
    }
}
