/*
 * A buff's scope, type, effect, amount, charges and state. IsActive needs the Activated state, and
 * a Charged buff also needs non-null charges above zero; other buff types ignore charges.
 */
using System;

using Newtonsoft.Json;

namespace Baseball.DAO.Results
{
    public class BuffResult : BaseResult
    {
        public long id;
        public long? playerId;
        public BuffScope scope;
        public BuffType buffType;
        public BuffEffectType effectType;
        public double amount;
        public int? charges;
        public int? maxCharges;
        public BuffState state;

        public Boolean IsActive {
            get {
                return state == BuffState.Activated
                    && (buffType != BuffType.Charged || charges != null && charges.Value > 0);
            }
        }
    }
}
