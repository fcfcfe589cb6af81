/*
 * GPIO assignment of the 3000plus: the 1000/2000 assignment plus a copy of every GPI/GPO for the
 * second board and the talkbox use of mics 9 and 10.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Inherits every GPIO and talkbox property of GPIOSettings1000 and GPIOSettings and adds
    /// board-2 copies. Each new mode property pairs a private field with the base SetGpi or SetGpo
    /// helper, passed by ref so the helper can write the field. Adding another board-2 pin means
    /// adding a field with a none default and a property following the same pattern.
    /// </summary>
    public class GPIOSettings3000plus : GPIOSettings1000
    {
        public GPIOSettings3000plus()
        {
        }

        /// <summary>
        /// Six GPI fields mirror the numbered pins 1A to 3B for the second board. All start at
        /// none, so an instance loaded without values assigns no input mode there.
        /// </summary>
        private GPIMode gpi1_a_board2 = GPIMode.none, gpi1_b_board2 = GPIMode.none, gpi2_a_board2 = GPIMode.none, gpi2_b_board2 = GPIMode.none, gpi3_a_board2 = GPIMode.none, gpi3_b_board2 = GPIMode.none;
        /// <summary>
        /// Eight GPO fields cover the six numbered outputs plus a studio and a guest output for
        /// board 2. All start at none.
        /// </summary>
        private GPOMode gpo1_a_board2 = GPOMode.none, gpo1_b_board2 = GPOMode.none, gpo2_a_board2 = GPOMode.none, gpo2_b_board2 = GPOMode.none, gpo3_a_board2 = GPOMode.none, gpo3_b_board2 = GPOMode.none, gpoStudio_board2 = GPOMode.none, gpoGuest_board2 = GPOMode.none;

        /// <summary>
        /// DisplayName supplies the label a property grid shows. The TypeConverter attribute names
        /// the type such an editor uses to turn the enum value to and from text.
        /// </summary>
        [DisplayName("GPI 1A BOARD 2")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI1_a_board2 { get { return gpi1_a_board2; } set { SetGpi(ref gpi1_a_board2, value); } }

        [DisplayName("GPI 1B BOARD 2")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI1_b_board2 { get { return gpi1_b_board2; } set { SetGpi(ref gpi1_b_board2, value); } }

        [DisplayName("GPI 2A BOARD 2")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI2_a_board2 { get { return gpi2_a_board2; } set { SetGpi(ref gpi2_a_board2, value); } }

        [DisplayName("GPI 2B BOARD 2")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI2_b_board2 { get { return gpi2_b_board2; } set { SetGpi(ref gpi2_b_board2, value); } }

        [DisplayName("GPI 3A BOARD 2")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI3_a_board2 { get { return gpi3_a_board2; } set { SetGpi(ref gpi3_a_board2, value); } }

        [DisplayName("GPI 3B BOARD 2")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI3_b_board2 { get { return gpi3_b_board2; } set { SetGpi(ref gpi3_b_board2, value); } }

        [DisplayName("GPO 1A BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO1_a_board2 { get { return gpo1_a_board2; } set { SetGpo(ref gpo1_a_board2, value); } }

        [DisplayName("GPO 1B BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO1_b_board2 { get { return gpo1_b_board2; } set { SetGpo(ref gpo1_b_board2, value); } }

        [DisplayName("GPO 2A BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO2_a_board2 { get { return gpo2_a_board2; } set { SetGpo(ref gpo2_a_board2, value); } }

        [DisplayName("GPO 2B BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO2_b_board2 { get { return gpo2_b_board2; } set { SetGpo(ref gpo2_b_board2, value); } }

        [DisplayName("GPO 3A BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO3_a_board2 { get { return gpo3_a_board2; } set { SetGpo(ref gpo3_a_board2, value); } }

        [DisplayName("GPO 3B BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO3_b_board2 { get { return gpo3_b_board2; } set { SetGpo(ref gpo3_b_board2, value); } }

        /// <summary>
        /// The studio and guest outputs go through SetGpo exactly like the numbered outputs, so
        /// they follow the same change handling.
        /// </summary>
        [DisplayName("GPO STUDIO BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPOStudio_board2 { get { return gpoStudio_board2; } set { SetGpo(ref gpoStudio_board2, value); } }

        [DisplayName("GPO GUEST BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPOGuest_board2 { get { return gpoGuest_board2; } set { SetGpo(ref gpoGuest_board2, value); } }



        /// <summary>
        /// Like Mic4Talkbox and Mic5Talkbox in the parent, these are bool auto-properties
        /// defaulting to false that skip the Set helpers.
        /// </summary>
        [DisplayName("MIC 9 TALKBOX")]
        public bool Mic9Talkbox { get; set; }

        [DisplayName("MIC 10 TALKBOX")]
        public bool Mic10Talkbox { get; set; }
    }
}
