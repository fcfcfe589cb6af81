/*
 * Range converters of the CompressorSettings dynamics: noise gate threshold and ratio, attack,
 * release and hold times.
 */
namespace OxygenEngine.Model.Compressor
{
    /// <summary>
    /// Expansion threshold (dB)
    /// </summary>
    public class ExpansionThresholdConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Reads CompressorSettings; any other component, including the 3000plus classes, gives
        /// null and no standard values.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings settings = component as CompressorSettings;
            return settings != null ? settings.ExpansionThreshold : null;
        }
    }

    /// <summary>
    /// Expansion ratio
    /// </summary>
    public class ExpansionRatioConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Ratio range of CompressorSettings; other types give null.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings settings = component as CompressorSettings;
            return settings != null ? settings.ExpansionRatio : null;
        }
    }

    /// <summary>
    /// Attack speed
    /// </summary>
    public class AttackSpeedConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Attack range of CompressorSettings; the 3000plus parts use their own converters.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings settings = component as CompressorSettings;
            return settings != null ? settings.AttackSpeed : null;
        }
    }

    /// <summary>
    /// Release speed
    /// </summary>
    public class ReleaseSpeedConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Release range of CompressorSettings; other types give null.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings settings = component as CompressorSettings;
            return settings != null ? settings.ReleaseSpeed : null;
        }
    }

    /// <summary>
    /// Hold time
    /// </summary>
    public class HoldTimeConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Hold range of CompressorSettings; null for other types, so GetRange returns false.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings settings = component as CompressorSettings;
            return settings != null ? settings.HoldTime : null;
        }
    }
}
