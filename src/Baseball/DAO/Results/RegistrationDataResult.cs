/*
 * Supplies the team name, location and logo SKU, the logo definitions and the player templates
 * offered during registration.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class RegistrationDataResult : BaseResult
    {
        public string teamName;
        public string teamLocation;
        public string logoSku;
        public List<TeamLogoDefResult> teamLogoDefs;
        public List<LightPlayerTemplate> mlbPlayers;

        public RegistrationDataResult()
        {
        }
    }
}
