/*
 * Defines GPIMode, a long-backed enum of selectable modes, each member holding a fixed numeric
 * value and a System.ComponentModel.Description display string. Many members also carry
 * OxygenIgnore attributes keyed by Product values, and eight carry PropertyExclusive attributes
 * naming string keys. Attributes on enum fields can only be read through reflection, so the
 * members' values and attributes are the whole contract here. The members are declared in groups
 * by kind, but the numeric values, not the declaration order, identify each one. Taken together
 * the values cover 0x00 to 0x9F with no gaps: 160 distinct values, plus two alias members that
 * reuse snapshot values.
 */
using OxygenProxy;
using OxygenProxy.Attributes;
using OxygenUpdater;
namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Because the underlying type is long, Enum.IsDefined must be given a long or a GPIMode;
    /// passing an int such as 5 throws ArgumentException instead of returning true.
    /// default(GPIMode) is 0, which is ring1, not none (0x09), so a field or array element that is
    /// never assigned reads as ring1. Casting any other long, for example (GPIMode)0xA0, compiles
    /// and gives an unnamed value. Enum.GetValues returns values sorted by magnitude rather than by
    /// declaration order, so iteration begins ring1 to ring5 (0x00 to 0x04), then mic1 (0x05),
    /// line1 to line3 (0x06 to 0x08), none (0x09), then mic2 (0x0A).
    /// </summary>
    public enum GPIMode : long
    {

        /// <summary>
        /// ring1 to ring5 take the first five values, 0x00 to 0x04, and have no OxygenIgnore tags.
        /// The numbering of the ring members does not continue here: ring6 to ring10 sit at the top
        /// of the value range instead.
        /// </summary>
        [System.ComponentModel.Description("RING 1")]
        ring1 = 0x00,
        [System.ComponentModel.Description("RING 2")]
        ring2 = 0x01,
        [System.ComponentModel.Description("RING 3")]
        ring3 = 0x02,
        [System.ComponentModel.Description("RING 4")]
        ring4 = 0x03,
        [System.ComponentModel.Description("RING 5")]
        ring5 = 0x04,
        /// <summary>
        /// ring6 to ring10 take 0x98 to 0x9C, so ringN is 0x92 + N for N from 6 to 10 (ring6 = 0x92
        /// + 6 = 0x98). Each carries the same three OxygenIgnore tags: MixDns, Matrix and
        /// MixDnsSlim. Putting several OxygenIgnore attributes on one member compiles only because
        /// that attribute type allows multiple use.
        /// </summary>
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("RING 6")]
        ring6 = 0x98,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("RING 7")]
        ring7 = 0x99,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("RING 8")]
        ring8 = 0x9A,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("RING 9")]
        ring9 = 0x9B,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("RING 10")]
        ring10 = 0x9C,
        /// <summary>
        /// The mic members fall into three separate value runs: mic1 is 0x05, mic2 to mic5 are 0x0A
        /// to 0x0D, and mic6 to mic8 are 0x34 to 0x36. Because of this, a mic number cannot be
        /// turned into a value with a single offset.
        /// </summary>
        [System.ComponentModel.Description("MIC 1")]
        mic1 = 0x05,
        [System.ComponentModel.Description("MIC 2")]
        mic2 = 0x0A,
        [System.ComponentModel.Description("MIC 3")]
        mic3 = 0x0B,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MIC 4")]
        mic4 = 0x0C,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MIC 5")]
        mic5 = 0x0D,
        /// <summary>
        /// mic4_on, mic4_tb, mic5_on and mic5_tb take the consecutive values 0x30 to 0x33. Each
        /// passes one key twice to PropertyExclusive: GPI2_b, GPI2_a, GPI3_b and GPI1_b in that
        /// order. Each is tagged with OxygenIgnore for MixDnsSlim only.
        /// </summary>
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI2_b", "GPI2_b")]
        [System.ComponentModel.Description("MIC 4 ON/OFF")]
        mic4_on = 0x30,
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI2_a", "GPI2_a")]
        [System.ComponentModel.Description("MIC 4 TB")]
        mic4_tb = 0x31,
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI3_b", "GPI3_b")]
        [System.ComponentModel.Description("MIC 5 ON/OFF")]
        mic5_on = 0x32,
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI1_b", "GPI1_b")]
        [System.ComponentModel.Description("MIC 5 TB")]
        mic5_tb = 0x33,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("MIC 6")]
        mic6 = 0x34,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("MIC 7")]
        mic7 = 0x35,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("MIC 8")]
        mic8 = 0x36,
        /// <summary>
        /// mic9_on, mic9_tb, mic10_on and mic10_tb use the same four keys as the mic4 and mic5
        /// members with _board2 appended, but pass each key only once. Their values are scattered:
        /// mic9_on is 0x37 and mic10_on is 0x38, while mic9_tb is 0x9D and mic10_tb is 0x9E, up
        /// beside ring10.
        /// </summary>
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI2_b_board2")]
        [System.ComponentModel.Description("MIC 9 ON/OFF")]
        mic9_on = 0x37,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI2_a_board2")]
        [System.ComponentModel.Description("MIC 9 TB")]
        mic9_tb = 0x9D,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI3_b_board2")]
        [System.ComponentModel.Description("MIC 10 ON/OFF")]
        mic10_on = 0x38,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [PropertyExclusive("GPI1_b_board2")]
        [System.ComponentModel.Description("MIC 10 TB")]
        mic10_tb = 0x9E,
        /// <summary>
        /// micAutoMix, at 0x9F, is the highest value in the enum, so 0xA0 is the first value no
        /// member uses. It is tagged with OxygenIgnore for MixDnsSlim only, not with the three-tag
        /// set that most high-valued members share.
        /// </summary>
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("MIC AUTOMIX")]
        micAutoMix = 0x9F,
        /// <summary>
        /// mono1 to mono6 take the unbroken run 0x0E to 0x13. mono5 and mono6 are tagged with
        /// OxygenIgnore for PlusBoard, and their ON and OFF counterparts below carry the same
        /// single tag.
        /// </summary>
        [System.ComponentModel.Description("MONO 1")]
        mono1 = 0x0E,
        [System.ComponentModel.Description("MONO 2")]
        mono2 = 0x0F,
        [System.ComponentModel.Description("MONO 3")]
        mono3 = 0x10,
        [System.ComponentModel.Description("MONO 4")]
        mono4 = 0x11,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MONO 5")]
        mono5 = 0x12,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MONO 6")]
        mono6 = 0x13,
        /// <summary>
        /// The line members sit in three value runs: line1 to line3 at 0x06 to 0x08, line4 to line7
        /// at 0x14 to 0x17, and line8 at 0x3D. line5 to line7 are tagged for MixDns and Matrix;
        /// line8 adds MixDnsSlim as well.
        /// </summary>
        [System.ComponentModel.Description("LINE 1")]
        line1 = 0x06,
        [System.ComponentModel.Description("LINE 2")]
        line2 = 0x07,
        [System.ComponentModel.Description("LINE 3")]
        line3 = 0x08,
        [System.ComponentModel.Description("LINE 4")]
        line4 = 0x14,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 5")]
        line5 = 0x15,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 6")]
        line6 = 0x16,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 7")]
        line7 = 0x17,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("LINE 8")]
        line8 = 0x3D,
        /// <summary>
        /// aux_in (0x18) carries the tags MixDns, Matrix and PlusBoard. telephone (0x19) is tagged
        /// only for PlusBoard, while telephone_1 and telephone_2 (0x39, 0x3A) are tagged for
        /// MixDns, Matrix and MixDnsSlim, so no Product value appears on both the single and the
        /// numbered telephone members. bluetooth and bluetooth_1 and bluetooth_2 follow the same
        /// split of tags.
        /// </summary>
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("AUX IN")]
        aux_in = 0x18,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("TELEPHONE")]
        telephone = 0x19,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("TELEPHONE 1")]
        telephone_1 = 0x39,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("TELEPHONE 2")]
        telephone_2 = 0x3A,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("BT")]
        bluetooth = 0x1A,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("BT 1")]
        bluetooth_1 = 0x3B,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("BT 2")]
        bluetooth_2 = 0x3C,
        /// <summary>
        /// usb1 and usb2 are the only USB members tagged with the _S20 Product values (MixDns_S20,
        /// Matrix_S20). usb3 and usb4 instead carry the three-tag set, and the ON and OFF members
        /// for each USB number repeat the tags of the matching plain member.
        /// </summary>
        [OxygenIgnore(Product.MixDns_S20)]
        [OxygenIgnore(Product.Matrix_S20)]
        [System.ComponentModel.Description("USB 1")]
        usb1 = 0x1B,
        [OxygenIgnore(Product.MixDns_S20)]
        [OxygenIgnore(Product.Matrix_S20)]
        [System.ComponentModel.Description("USB 2")]
        usb2 = 0x1C,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("USB 3")]
        usb3 = 0x3E,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("USB 4")]
        usb4 = 0x3F,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("DIGITAL")]
        digital = 0x1D,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DIGITAL 1")]
        digital_1 = 0x40,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DIGITAL 2")]
        digital_2 = 0x41,
        /// <summary>
        /// dante1 to dante8 take 0x1E to 0x25, so danteN is 0x1D + N (dante8 = 0x1D + 8 = 0x25).
        /// All eight carry the _S8 tags. dante3 to dante8 also carry MixDnsSlim, which leaves
        /// dante1 and dante2 as the only members of this run without it.
        /// </summary>
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [System.ComponentModel.Description("DANTE 1")]
        dante1 = 0x1E,
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [System.ComponentModel.Description("DANTE 2")]
        dante2 = 0x1F,
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 3")]
        dante3 = 0x20,
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 4")]
        dante4 = 0x21,
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 5")]
        dante5 = 0x22,
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 6")]
        dante6 = 0x23,
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 7")]
        dante7 = 0x24,
        [OxygenIgnore(Product.MixDns_S8)]
        [OxygenIgnore(Product.Matrix_S8)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 8")]
        dante8 = 0x25,
        /// <summary>
        /// dante9 to dante16 continue the numbering but not the values: they take 0x70 to 0x77, so
        /// danteN here is 0x67 + N (dante9 = 0x67 + 9 = 0x70). Every one carries the three-tag set.
        /// </summary>
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 9")]
        dante9 = 0x70,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 10")]
        dante10 = 0x71,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 11")]
        dante11 = 0x72,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 12")]
        dante12 = 0x73,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 13")]
        dante13 = 0x74,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 14")]
        dante14 = 0x75,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 15")]
        dante15 = 0x76,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE 16")]
        dante16 = 0x77,
        /// <summary>
        /// danteMono1 to danteMono16 take the sixteen values 0x78 to 0x87, so danteMonoN is 0x77 +
        /// N (danteMono16 = 0x77 + 16 = 0x87). All sixteen share the three-tag set.
        /// </summary>
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 1")]
        danteMono1 = 0x78,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 2")]
        danteMono2 = 0x79,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 3")]
        danteMono3 = 0x7A,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 4")]
        danteMono4 = 0x7B,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 5")]
        danteMono5 = 0x7C,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 6")]
        danteMono6 = 0x7D,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 7")]
        danteMono7 = 0x7E,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 8")]
        danteMono8 = 0x7F,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 9")]
        danteMono9 = 0x80,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 10")]
        danteMono10 = 0x81,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 11")]
        danteMono11 = 0x82,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 12")]
        danteMono12 = 0x83,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 13")]
        danteMono13 = 0x84,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 14")]
        danteMono14 = 0x85,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 15")]
        danteMono15 = 0x86,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE MONO 16")]
        danteMono16 = 0x87,
        /// <summary>
        /// danteTelco1 to danteTelco16 follow directly at 0x88 to 0x97, so danteTelcoN is 0x87 + N
        /// (danteTelco16 = 0x97). The next value, 0x98, is ring6, so values from 0x70 up to 0x9F
        /// run without a gap from one group into the next.
        /// </summary>
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 1")]
        danteTelco1 = 0x88,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 2")]
        danteTelco2 = 0x89,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 3")]
        danteTelco3 = 0x8A,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 4")]
        danteTelco4 = 0x8B,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 5")]
        danteTelco5 = 0x8C,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 6")]
        danteTelco6 = 0x8D,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 7")]
        danteTelco7 = 0x8E,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 8")]
        danteTelco8 = 0x8F,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 9")]
        danteTelco9 = 0x90,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 10")]
        danteTelco10 = 0x91,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 11")]
        danteTelco11 = 0x92,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 12")]
        danteTelco12 = 0x93,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 13")]
        danteTelco13 = 0x94,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 14")]
        danteTelco14 = 0x95,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 15")]
        danteTelco15 = 0x96,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DANTE TELCO 16")]
        danteTelco16 = 0x97,
        /// <summary>
        /// streaner1 at 0x6F fills the single value between line1_2_3_off (0x6E) and dante9 (0x70).
        /// Its Description text is STREAMER 1, so the text shown to users and the identifier used
        /// in code differ.
        /// </summary>
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("STREAMER 1")]
        streaner1 = 0x6F,

        /// <summary>
        /// snapshot1 to snapshot10 take 0x26 to 0x2F, so snapshotN is 0x25 + N (snapshot10 = 0x25 +
        /// 10 = 0x2F). None of them has an OxygenIgnore tag. snapshot1 and snapshot10 are also
        /// reachable through the aliases snpst1 and snpst10 at the end of the enum.
        /// </summary>
        [System.ComponentModel.Description("FADERS SNAPSHOT 1")]
        snapshot1 = 0x26,
        [System.ComponentModel.Description("FADERS SNAPSHOT 2")]
        snapshot2 = 0x27,
        [System.ComponentModel.Description("FADERS SNAPSHOT 3")]
        snapshot3 = 0x28,
        [System.ComponentModel.Description("FADERS SNAPSHOT 4")]
        snapshot4 = 0x29,
        [System.ComponentModel.Description("FADERS SNAPSHOT 5")]
        snapshot5 = 0x2A,
        [System.ComponentModel.Description("FADERS SNAPSHOT 6")]
        snapshot6 = 0x2B,
        [System.ComponentModel.Description("FADERS SNAPSHOT 7")]
        snapshot7 = 0x2C,
        [System.ComponentModel.Description("FADERS SNAPSHOT 8")]
        snapshot8 = 0x2D,
        [System.ComponentModel.Description("FADERS SNAPSHOT 9")]
        snapshot9 = 0x2E,
        [System.ComponentModel.Description("FADERS SNAPSHOT 10")]
        snapshot10 = 0x2F,


        /// <summary>
        /// The ON members take 0x42 to 0x57 in the order mono, line, aux_in, usb, digital. Each
        /// carries exactly the OxygenIgnore tags of its plain channel member: for example, line5_on
        /// and line5 are both tagged for MixDns and Matrix, and digital_on and digital are both
        /// tagged for MixDns, Matrix and PlusBoard.
        /// </summary>
        [System.ComponentModel.Description("MONO 1 ON")]
        mono1_on = 0x42,
        [System.ComponentModel.Description("MONO 2 ON")]
        mono2_on = 0x43,
        [System.ComponentModel.Description("MONO 3 ON")]
        mono3_on = 0x44,
        [System.ComponentModel.Description("MONO 4 ON")]
        mono4_on = 0x45,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MONO 5 ON")]
        mono5_on = 0x46,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MONO 6 ON")]
        mono6_on = 0x47,
        [System.ComponentModel.Description("LINE 1 ON")]
        line1_on = 0x48,
        [System.ComponentModel.Description("LINE 2 ON")]
        line2_on = 0x49,
        [System.ComponentModel.Description("LINE 3 ON")]
        line3_on = 0x4A,
        [System.ComponentModel.Description("LINE 4 ON")]
        line4_on = 0x4B,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 5 ON")]
        line5_on = 0x4C,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 6 ON")]
        line6_on = 0x4D,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 7 ON")]
        line7_on = 0x4E,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("LINE 8 ON")]
        line8_on = 0x4F,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("AUX IN ON")]
        aux_in_on = 0x50,
        [OxygenIgnore(Product.MixDns_S20)]
        [OxygenIgnore(Product.Matrix_S20)]
        [System.ComponentModel.Description("USB 1 ON")]
        usb1_on = 0x51,
        [OxygenIgnore(Product.MixDns_S20)]
        [OxygenIgnore(Product.Matrix_S20)]
        [System.ComponentModel.Description("USB 2 ON")]
        usb2_on = 0x52,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("USB 3 ON")]
        usb3_on = 0x53,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("USB 4 ON")]
        usb4_on = 0x54,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("DIGITAL ON")]
        digital_on = 0x55,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DIGITAL 1 ON")]
        digital_1_on = 0x56,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DIGITAL 2 ON")]
        digital_2_on = 0x57,
        /// <summary>
        /// Every OFF member equals its matching ON member plus 0x16, which is 22. For example,
        /// mono1_on 0x42 + 0x16 = mono1_off 0x58, line8_on 0x4F + 0x16 = line8_off 0x65, and
        /// digital_2_on 0x57 + 0x16 = digital_2_off 0x6D. The OFF members also repeat the ON
        /// members' tags, so a new ON/OFF pair keeps both rules only if it is added to both runs in
        /// the same position.
        /// </summary>
        [System.ComponentModel.Description("MONO 1 OFF")]
        mono1_off = 0x58,
        [System.ComponentModel.Description("MONO 2 OFF")]
        mono2_off = 0x59,
        [System.ComponentModel.Description("MONO 3 OFF")]
        mono3_off = 0x5A,
        [System.ComponentModel.Description("MONO 4 OFF")]
        mono4_off = 0x5B,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MONO 5 OFF")]
        mono5_off = 0x5C,
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("MONO 6 OFF")]
        mono6_off = 0x5D,
        [System.ComponentModel.Description("LINE 1 OFF")]
        line1_off = 0x5E,
        [System.ComponentModel.Description("LINE 2 OFF")]
        line2_off = 0x5F,
        [System.ComponentModel.Description("LINE 3 OFF")]
        line3_off = 0x60,
        [System.ComponentModel.Description("LINE 4 OFF")]
        line4_off = 0x61,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 5 OFF")]
        line5_off = 0x62,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 6 OFF")]
        line6_off = 0x63,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [System.ComponentModel.Description("LINE 7 OFF")]
        line7_off = 0x64,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("LINE 8 OFF")]
        line8_off = 0x65,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("AUX IN OFF")]
        aux_in_off = 0x66,
        [OxygenIgnore(Product.MixDns_S20)]
        [OxygenIgnore(Product.Matrix_S20)]
        [System.ComponentModel.Description("USB 1 OFF")]
        usb1_off = 0x67,
        [OxygenIgnore(Product.MixDns_S20)]
        [OxygenIgnore(Product.Matrix_S20)]
        [System.ComponentModel.Description("USB 2 OFF")]
        usb2_off = 0x68,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("USB 3 OFF")]
        usb3_off = 0x69,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("USB 4 OFF")]
        usb4_off = 0x6A,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.PlusBoard)]
        [System.ComponentModel.Description("DIGITAL OFF")]
        digital_off = 0x6B,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DIGITAL 1 OFF")]
        digital_1_off = 0x6C,
        [OxygenIgnore(Product.MixDns)]
        [OxygenIgnore(Product.Matrix)]
        [OxygenIgnore(Product.MixDnsSlim)]
        [System.ComponentModel.Description("DIGITAL 2 OFF")]
        digital_2_off = 0x6D,
        /// <summary>
        /// line1_2_3_off (0x6E) is the only OFF member with no single ON counterpart at 0x6E minus
        /// 0x16 = 0x58, which is mono1_off. It carries no OxygenIgnore tags.
        /// </summary>
        [System.ComponentModel.Description("LINE 1,2,3 OFF")]
        line1_2_3_off = 0x6E,

        /// <summary>
        /// none takes 0x09, in the middle of the input values, not 0. A zero-initialized GPIMode
        /// therefore never reads as none.
        /// </summary>
        [System.ComponentModel.Description("NONE")]
        none = 0x09,
        /// <summary>
        /// snpst1 is an alias: it has the same value as snapshot1 (0x26) but no Description
        /// attribute. Enum.GetNames lists both names, and which of the two names Enum.ToString or
        /// Enum.GetName returns for 0x26 is not fixed. Because of that, a Description lookup that
        /// goes from the value to a name and then to that field's attribute can land on the field
        /// with no attribute.
        /// </summary>
        snpst1 = snapshot1,
        /// <summary>
        /// snpst10 aliases snapshot10 (0x2F) in the same way: it has the same value and no
        /// Description. Enum.Parse with the name snpst10 yields the same value as parsing
        /// snapshot10.
        /// </summary>
        snpst10 = snapshot10
    }
}
