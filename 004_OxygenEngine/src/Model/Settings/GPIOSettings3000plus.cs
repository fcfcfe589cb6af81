/*
 * GPIO assignment of the 3000plus: a third GPI/GPO pair, a copy of every GPI/GPO for the second
 * board and the talkbox use of mics 4, 5, 9 and 10.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    public class GPIOSettings3000plus : GPIOSettings
    {
        public GPIOSettings3000plus()
        {
        }

        private GPIMode gpi3_a = GPIMode.none, gpi3_b = GPIMode.none, gpi1_a_board2 = GPIMode.none, gpi1_b_board2 = GPIMode.none, gpi2_a_board2 = GPIMode.none, gpi2_b_board2 = GPIMode.none, gpi3_a_board2 = GPIMode.none, gpi3_b_board2 = GPIMode.none;
        private GPOMode gpo3_a = GPOMode.none, gpo3_b = GPOMode.none, gpo1_a_board2 = GPOMode.none, gpo1_b_board2 = GPOMode.none, gpo2_a_board2 = GPOMode.none, gpo2_b_board2 = GPOMode.none, gpo3_a_board2 = GPOMode.none, gpo3_b_board2 = GPOMode.none, gpoStudio_board2 = GPOMode.none, gpoGuest_board2 = GPOMode.none;

        [DisplayName("GPI 3A")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI3_a { get { return gpi3_a; } set { SetGpi(ref gpi3_a, value); } }

        [DisplayName("GPI 3B")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI3_b { get { return gpi3_b; } set { SetGpi(ref gpi3_b, value); } }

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

        [DisplayName("GPO 3A")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO3_a { get { return gpo3_a; } set { SetGpo(ref gpo3_a, value); } }

        [DisplayName("GPO 3B")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO3_b { get { return gpo3_b; } set { SetGpo(ref gpo3_b, value); } }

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

        [DisplayName("GPO STUDIO BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPOStudio_board2 { get { return gpoStudio_board2; } set { SetGpo(ref gpoStudio_board2, value); } }

        [DisplayName("GPO GUEST BOARD 2")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPOGuest_board2 { get { return gpoGuest_board2; } set { SetGpo(ref gpoGuest_board2, value); } }

        [DisplayName("MIC 4 TALKBOX")]
        public bool Mic4Talkbox { get; set; }

        [DisplayName("MIC 5 TALKBOX")]
        public bool Mic5Talkbox { get; set; }

        [DisplayName("MIC 9 TALKBOX")]
        public bool Mic9Talkbox { get; set; }

        [DisplayName("MIC 10 TALKBOX")]
        public bool Mic10Talkbox { get; set; }
    }
}
