/*
 * Computes a pitcher slot's energy and regen times on the device from a last known value and a
 * regen start offset. Every member reads cap and regenPeriodMinutes from
 * ApplicationSession.Instance.pitcherSlotSettings, so those settings must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Baseball.DAO.Results
{
    public class PitcherSlotResult : BaseResult
    {
        public int energyLastValue;
        public long energyRegenStartDelta;
        public long? starterId;
        public int slotId;
        public string sku;
        public List<long> relieverIds;

        public DateTime startTime = DateTime.UtcNow;

        public int GetPitcherEnergy()
        {
            var energy = 0;

            if (energyLastValue < ApplicationSession.Instance.pitcherSlotSettings.cap) {
                var elapsedTime = DateTime.UtcNow - startTime.AddMilliseconds(energyRegenStartDelta);
                // One point is added per full period. With cap 5, last value 2, a 10 min period
                // and 25 min elapsed, floor(2.5) is 2, so energy is 4.
                var regenCount = (int)Math.Floor(elapsedTime.TotalMinutes / ApplicationSession.Instance.pitcherSlotSettings.regenPeriodMinutes);
                energy = Math.Min(energyLastValue + regenCount, ApplicationSession.Instance.pitcherSlotSettings.cap);
            } else {
                energy = energyLastValue;
            }

            return Math.Max(energy, 0);
        }

        public TimeSpan GetRegenCounter()
        {
            var elapsedTime = DateTime.UtcNow - startTime.AddMilliseconds(energyRegenStartDelta);
            // This is the time already spent in the current period: 25 min elapsed with a 10 min
            // period leaves 5 min. If the regen start lies in the future, the remainder is
            // negative.
            var counterMilliseconds = elapsedTime.TotalMilliseconds % (ApplicationSession.Instance.pitcherSlotSettings.regenPeriodMinutes * 60 * 1000);
            return TimeSpan.FromMilliseconds(counterMilliseconds);
        }

        public DateTime NextRegenTime
        {
            get
            {
                var regenTime = DateTime.Now;
                // With a 600 s period and 330 s into it, 270 s are added to the local clock time.
                var secondsUntilRegen = ApplicationSession.Instance.pitcherSlotSettings.regenPeriodMinutes * 60 - (int)GetRegenCounter().TotalSeconds;
                regenTime = regenTime.AddSeconds(secondsUntilRegen);
                return regenTime;
            }
        }

        public DateTime FullRegenTime
        {
            get
            {
                var fullRegenTime = NextRegenTime;
                var curPitcherEnergy = GetPitcherEnergy();

                if (curPitcherEnergy >= ApplicationSession.Instance.pitcherSlotSettings.cap - 1) {
                    return fullRegenTime;
                }

                // These are the periods needed after the next one. With cap 5 and energy 2, two
                // more 10 min periods add 20 min.
                var pitcherRegenMissing = ApplicationSession.Instance.pitcherSlotSettings.cap - curPitcherEnergy - 1;
                fullRegenTime = fullRegenTime.AddMinutes(pitcherRegenMissing * ApplicationSession.Instance.pitcherSlotSettings.regenPeriodMinutes);

                return fullRegenTime;
            }
        }

        public bool IsAtMaxEnergyOrOver
        {
            get
            {
                return GetPitcherEnergy() >= ApplicationSession.Instance.pitcherSlotSettings.cap;
            }
        }
    }
}
