/*
 * Ducking parameters shared by all sources: the level over which a master source ducks the others
 * (threshold, dB), how deep the slaves are ducked (dB), and how fast the ducking is applied
 * (attack, dB/s, negative) and released (dB/s, positive).
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    public class DuckingGlobalSettings : AbstractMixerEntity
    {
        public DuckingGlobalSettings()
        {
            this.name = "DUCKING";
            this.guid = "DUCKING";
            this.Threshold = new RangeValue() { MinValue = -60, MaxValue = 0, Step = 1, SavedValue = -30 };
            this.DuckingValue = new RangeValue() { MinValue = -40, MaxValue = 0, Step = 1, SavedValue = -12 };
            this.AttackSpeed = new RangeValue() { MinValue = -100, MaxValue = -1, Step = 1, SavedValue = -40 };
            this.ReleaseSpeed = new RangeValue() { MinValue = 1, MaxValue = 100, Step = 1, SavedValue = 10 };
        }

        [Browsable(false)]
        public RangeValue Threshold { get; set; }

        [Browsable(false)]
        public RangeValue DuckingValue { get; set; }

        [Browsable(false)]
        public RangeValue AttackSpeed { get; set; }

        [Browsable(false)]
        public RangeValue ReleaseSpeed { get; set; }

        public void CopyFrom(DuckingGlobalSettings settings)
        {
            if (settings == null)
                return;

            this.Threshold.SavedValue = settings.Threshold.SavedValue;
            this.DuckingValue.SavedValue = settings.DuckingValue.SavedValue;
            this.AttackSpeed.SavedValue = settings.AttackSpeed.SavedValue;
            this.ReleaseSpeed.SavedValue = settings.ReleaseSpeed.SavedValue;
        }
    }
}
