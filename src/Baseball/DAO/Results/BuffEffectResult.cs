/*
 * Pairs a buff effect type with the amount it applied.
 */
using Newtonsoft.Json;

namespace Baseball.DAO.Results
{
    public class BuffEffectResult : BaseResult
    {
        public BuffEffectType effectType;
        public double amount;
    }
}
