/*
 * GPIO assignment of the 1000/2000 models: a third GPI/GPO pair and the talkbox use of mic 4 and 5.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Extends GPIOSettings with a third GPI/GPO pair and two talkbox flags. Every mode setter here
    /// passes its field by ref to the base SetGpi/SetGpo helpers, so those helpers write the field
    /// themselves rather than the property assigning it directly.
    /// </summary>
    public class GPIOSettings1000 : GPIOSettings
    {
        public GPIOSettings1000()
        {
        }

        /// <summary>
        /// All four pins start at none, so a freshly built instance assigns no mode to the third
        /// pair until a setter runs.
        /// </summary>
        private GPIMode gpi3_a = GPIMode.none, gpi3_b = GPIMode.none;
        private GPOMode gpo3_a = GPOMode.none, gpo3_b = GPOMode.none;

        [DisplayName("GPI 3A")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI3_a { get { return gpi3_a; } set { SetGpi(ref gpi3_a, value); } }

        [DisplayName("GPI 3B")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI3_b { get { return gpi3_b; } set { SetGpi(ref gpi3_b, value); } }

        [DisplayName("GPO 3A")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO3_a { get { return gpo3_a; } set { SetGpo(ref gpo3_a, value); } }

        [DisplayName("GPO 3B")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO3_b { get { return gpo3_b; } set { SetGpo(ref gpo3_b, value); } }

        /// <summary>
        /// The talkbox flags are plain auto-properties. They default to false and bypass
        /// SetGpi/SetGpo, so whatever those helpers do on a change does not happen for them.
        /// </summary>
        [DisplayName("MIC 4 TALKBOX")]
        public bool Mic4Talkbox { get; set; }

        [DisplayName("MIC 5 TALKBOX")]
        public bool Mic5Talkbox { get; set; }
    }
}
