/*
 * Holds one pitch's type, speed and trajectory speed.
 */
namespace Baseball.DAO.Results
{
    public class PitchResult : BaseResult
    {
        public PitchType pitchType;
        public float speed;
        public float trajectorySpeed;
    }
}
