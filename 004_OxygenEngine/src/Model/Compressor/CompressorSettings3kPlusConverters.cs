/*
 * Range converters of the 3000plus compressor and expander settings.
 */
namespace OxygenEngine.Model.Compressor
{
    /// <summary>
    /// Compression ratio
    /// </summary>
    public class CompressionRatio3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// A component other than a CompressorSettings3kPlusCompressor gives null, so
        /// GetStandardValues falls back to the base list and GetRange returns false.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusCompressor settings = component as CompressorSettings3kPlusCompressor;
            return settings != null ? settings.CompressionRatio : null;
        }
    }

    /// <summary>
    /// Compression threshold (dB)
    /// </summary>
    public class CompressionThreshold3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Compressor threshold range; null for other component types, which makes GetRange return
        /// false.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusCompressor settings = component as CompressorSettings3kPlusCompressor;
            return settings != null ? settings.CompressionThreshold : null;
        }
    }

    /// <summary>
    /// Limiting threshold (dB)
    /// </summary>
    public class LimitingThreshold3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Limiter threshold range of the compressor part; any other component type yields null.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusCompressor settings = component as CompressorSettings3kPlusCompressor;
            return settings != null ? settings.LimitingThreshold : null;
        }
    }

    /// <summary>
    /// Compressor attack speed
    /// </summary>
    public class AttackSpeed3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Attack range of the compressor part; the expander has its own converter for its attack.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusCompressor settings = component as CompressorSettings3kPlusCompressor;
            return settings != null ? settings.AttackSpeed : null;
        }
    }

    /// <summary>
    /// Compressor release speed
    /// </summary>
    public class ReleaseSpeed3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Release range of the compressor part; expander components give null here.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusCompressor settings = component as CompressorSettings3kPlusCompressor;
            return settings != null ? settings.ReleaseSpeed : null;
        }
    }

    /// <summary>
    /// Compressor hold time
    /// </summary>
    public class HoldTime3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Hold range of the compressor part; expander components give null here.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusCompressor settings = component as CompressorSettings3kPlusCompressor;
            return settings != null ? settings.HoldTime : null;
        }
    }

    /// <summary>
    /// Expansion threshold (dB)
    /// </summary>
    public class ExpansionThreshold3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Range of the expander part; components that are not a CompressorSettings3kPlusExpander
        /// give null.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusExpander settings = component as CompressorSettings3kPlusExpander;
            return settings != null ? settings.ExpansionThreshold : null;
        }
    }

    /// <summary>
    /// Expansion ratio
    /// </summary>
    public class ExpansionRatio3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Ratio range of the expander part; compressor components give null, so this converter
        /// never shows the compressor ratio.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusExpander settings = component as CompressorSettings3kPlusExpander;
            return settings != null ? settings.ExpansionRatio : null;
        }
    }

    /// <summary>
    /// Expander attack speed
    /// </summary>
    public class AttackSpeedExpander3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Attack range of the expander part, distinct from AttackSpeed3kPlusConverter, which reads
        /// the compressor.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusExpander settings = component as CompressorSettings3kPlusExpander;
            return settings != null ? settings.AttackSpeed : null;
        }
    }

    /// <summary>
    /// Expander release speed
    /// </summary>
    public class ReleaseSpeedExpander3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Release range of the expander part; any other type yields null.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusExpander settings = component as CompressorSettings3kPlusExpander;
            return settings != null ? settings.ReleaseSpeed : null;
        }
    }

    /// <summary>
    /// Expander hold time
    /// </summary>
    public class HoldTimeExpander3kPlusConverter : AbstractRangeValueConverter
    {
        /// <summary>
        /// Hold range of the expander part; null for other types, so GetRange reports no range.
        /// </summary>
        protected override RangeValue GetRangeValue(object component)
        {
            CompressorSettings3kPlusExpander settings = component as CompressorSettings3kPlusExpander;
            return settings != null ? settings.HoldTime : null;
        }
    }
}
