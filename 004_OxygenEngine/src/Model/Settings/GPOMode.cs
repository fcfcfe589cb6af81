/*
 * Gives each output source choice a fixed long code and a display label, and tags some members
 * with OxygenIgnore attributes that name Product values. Members are grouped by kind: hooks,
 * on-air, microphones, mono, line, telephone, Bluetooth, USB, digital, Dante, streamer and fixed
 * states. Their numbers do not follow declaration order. Codes 0 through 107 are each used by
 * exactly one member, so a new member can take 108 without a clash. The file only declares; any
 * use of the Description, OxygenIgnore or PropertyExclusive data happens where code reads these
 * attributes at run time.
 */
using OxygenProxy;
using OxygenProxy.Attributes;
using OxygenUpdater;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Every member has an explicit value, so reordering declarations changes no code. Editing a
    /// number makes a long that already holds the old code resolve to a different member, or to
    /// none. All codes lie in 0 to 107, so a cast to int or byte keeps them intact.
    /// </summary>
    public enum GPOMode : long
    {
        /// <summary>
        /// Hooks 1 to 5 take the lowest codes, 0 to 4. Hooks 6 to 10 sit at 99 to 103, because 5 to
        /// 98 are held by other members.
        /// </summary>
        [Description("HOOK 1")]
        hook1 = 0,
        [Description("HOOK 2")]
        hook2 = 1,
        [Description("HOOK 3")]
        hook3 = 2,
        [Description("HOOK 4")]
        hook4 = 3,
        [Description("HOOK 5")]
        hook5 = 4,
        /// <summary>
        /// hook6 to hook10 each stack three OxygenIgnore tags, for Core, Isdn and Fiber. Repeating
        /// an attribute on one member compiles only when its AttributeUsage allows multiple
        /// instances.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("HOOK 6")]
        hook6 = 99,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("HOOK 7")]
        hook7 = 100,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("HOOK 8")]
        hook8 = 101,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("HOOK 9")]
        hook9 = 102,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("HOOK 10")]
        hook10 = 103,

        /// <summary>
        /// CR-ONAIR and ST-ONAIR take codes 5 and 6 and, like hook1 to hook5, carry no OxygenIgnore
        /// tag.
        /// </summary>
        [Description("CR-ONAIR")]
        cr_onair = 5,

        [Description("ST-ONAIR")]
        st_onair = 6,

        /// <summary>
        /// Microphone codes are scattered. mic1 is 7 and mic2 to mic5 are 13 to 16. The onair
        /// variants are 42 and 43, mic6 to mic10 are 44 to 48, and micAutoMix is 107.
        /// </summary>
        [Description("MIC 1")]
        mic1 = 7,
        [Description("MIC 2")]
        mic2 = 13,
        [Description("MIC 3")]
        mic3 = 14,
        /// <summary>
        /// The expression Product.All &amp; ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2) yields
        /// All with the E66_CoreV2 and E66_EmbeddedV2 bits cleared. mic4 and mic5 are the only
        /// microphones that carry it alongside the Core and Isdn tags.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("MIC 4")]
        mic4 = 15,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("MIC 5")]
        mic5 = 16,

        /// <summary>
        /// The two onair microphone entries sit at 42 and 43, right after none at 41. Each has its
        /// own PropertyExclusive key, GPO2_a or GPO2_b, and an OxygenIgnore tag that names only
        /// Fiber.
        /// </summary>
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC 4 onair")]
        [PropertyExclusive("GPO2_a")]
        mic4_1000 = 42,
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC 5 onair")]
        [PropertyExclusive("GPO2_b")]
        mic5_1000 = 43,

        /// <summary>
        /// mic6 to mic8, codes 44 to 46, carry the same Core, Isdn and Fiber trio as hook6 to
        /// hook10.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC 6")]
        mic6 = 44,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC 7")]
        mic7 = 45,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC 8")]
        mic8 = 46,
        /// <summary>
        /// mic9 and mic10, codes 47 and 48, pair the three-product trio with the PropertyExclusive
        /// keys GPO2_a_board2 and GPO2_b_board2. These are the mic4_1000 and mic5_1000 keys with a
        /// _board2 suffix.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC 9 onair")]
        [PropertyExclusive("GPO2_a_board2")]
        mic9 = 47,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC 10 onair")]
        [PropertyExclusive("GPO2_b_board2")]
        mic10 = 48,
        /// <summary>
        /// micAutoMix holds 107, the highest code in the enum. Its only tag names Fiber, as with
        /// dante3 to dante8 and the two onair microphones.
        /// </summary>
        [OxygenIgnore(Product.Fiber)]
        [Description("MIC AUTOMIX")]
        micAutoMix = 107,

        /// <summary>
        /// MONO 1 to 4 take 17 to 20 with no tags. mono5 and mono6, codes 21 and 22, carry only the
        /// All-without-E66-V2 tag, with no separate Core or Isdn tag.
        /// </summary>
        [Description("MONO 1")]
        mono1 = 17,
        [Description("MONO 2")]
        mono2 = 18,
        [Description("MONO 3")]
        mono3 = 19,
        [Description("MONO 4")]
        mono4 = 20,
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("MONO 5")]
        mono5 = 21,
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("MONO 6")]
        mono6 = 22,

        [Description("LINE 1")]
        line1 = 8,
        [Description("LINE 2")]
        line2 = 9,
        [Description("LINE 3")]
        line3 = 10,
        [Description("LINE 4")]
        line4 = 23,
        /// <summary>
        /// line5 to line7 are tagged for Core and Isdn but not Fiber. line8 adds Fiber as a third
        /// tag.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [Description("LINE 5")]
        line5 = 24,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [Description("LINE 6")]
        line6 = 25,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [Description("LINE 7")]
        line7 = 26,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("LINE 8")]
        line8 = 53,

        /// <summary>
        /// aux_in at 27 combines the Core and Isdn tags with the All-without-E66-V2 tag, the same
        /// trio that mic4, mic5 and digital use.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("AUX IN")]
        aux_in = 27,
        /// <summary>
        /// telephone (28) and telephoneHook (106) share the Description text TELEPHONE. Matching on
        /// the label alone finds two members; only their codes tell them apart.
        /// </summary>
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("TELEPHONE")]
        telephone = 28,
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("TELEPHONE")]
        telephoneHook = 106,
        /// <summary>
        /// The numbered telephone entries are split the same way. telephone_1 and telephone_2 are
        /// 49 and 50, and their hook counterparts are 104 and 105; all four carry the Core, Isdn
        /// and Fiber trio.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("TELEPHONE 1")]
        telephone_1 = 49,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("TELEPHONE 2")]
        telephone_2 = 50,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("TELEPHONE HOOK 1")]
        telephoneHook_1 = 104,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("TELEPHONE HOOK 2")]
        telephoneHook_2 = 105,
        /// <summary>
        /// BT at 29 carries only the All-without-E66-V2 tag. BT 1 and BT 2, at 51 and 52, carry the
        /// Core, Isdn and Fiber trio, which is the same split as telephone and its numbered forms.
        /// </summary>
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("BT")]
        bluetooth = 29,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("BT 1")]
        bluetooth_1 = 51,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("BT 2")]
        bluetooth_2 = 52,

        /// <summary>
        /// USB 1 and 2, codes 30 and 31, are untagged. USB 3 and 4 come much later, at 54 and 55,
        /// with the three-product trio.
        /// </summary>
        [Description("USB 1")]
        usb1 = 30,
        [Description("USB 2")]
        usb2 = 31,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("USB 3")]
        usb3 = 54,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("USB 4")]
        usb4 = 55,
        /// <summary>
        /// digital at 32 follows the aux_in tag pattern. digital_1 and digital_2, at 56 and 57,
        /// carry the Core, Isdn and Fiber trio.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2))]
        [Description("DIGITAL")]
        digital = 32,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DIGITAL 1")]
        digital_1 = 56,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DIGITAL 2")]
        digital_2 = 57,
        /// <summary>
        /// Dante 1 and 2 (33, 34) are untagged, and Dante 3 to 8 (35 to 40) name only Fiber. Dante
        /// 9 to 16 resume at 59 to 66 with the three-product trio.
        /// </summary>
        [Description("DANTE 1")]
        dante1 = 33,
        [Description("DANTE 2")]
        dante2 = 34,
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 3")]
        dante3 = 35,
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 4")]
        dante4 = 36,
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 5")]
        dante5 = 37,
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 6")]
        dante6 = 38,
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 7")]
        dante7 = 39,
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 8")]
        dante8 = 40,
        /// <summary>
        /// dante9 starts at 59, right after streamer1 at 58. From here, dante9 through danteTelco16
        /// fill 59 to 98 with no gaps.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 9")]
        dante9 = 59,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 10")]
        dante10 = 60,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 11")]
        dante11 = 61,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 12")]
        dante12 = 62,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 13")]
        dante13 = 63,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 14")]
        dante14 = 64,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 15")]
        dante15 = 65,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE 16")]
        dante16 = 66,

        /// <summary>
        /// The sixteen Dante mono entries take consecutive codes 67 to 82, so DANTE MONO n is 66 +
        /// n; for example, DANTE MONO 5 is 71.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 1")]
        danteMono1 = 67,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 2")]
        danteMono2 = 68,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 3")]
        danteMono3 = 69,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 4")]
        danteMono4 = 70,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 5")]
        danteMono5 = 71,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 6")]
        danteMono6 = 72,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 7")]
        danteMono7 = 73,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 8")]
        danteMono8 = 74,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 9")]
        danteMono9 = 75,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 10")]
        danteMono10 = 76,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 11")]
        danteMono11 = 77,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 12")]
        danteMono12 = 78,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 13")]
        danteMono13 = 79,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 14")]
        danteMono14 = 80,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 15")]
        danteMono15 = 81,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE MONO 16")]
        danteMono16 = 82,

        /// <summary>
        /// The sixteen Dante telco entries follow at 83 to 98, so DANTE TELCO n is 82 + n. DANTE
        /// TELCO 16 is therefore 98, one below hook6 at 99.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 1")]
        danteTelco1 = 83,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 2")]
        danteTelco2 = 84,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 3")]
        danteTelco3 = 85,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 4")]
        danteTelco4 = 86,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 5")]
        danteTelco5 = 87,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 6")]
        danteTelco6 = 88,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 7")]
        danteTelco7 = 89,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 8")]
        danteTelco8 = 90,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 9")]
        danteTelco9 = 91,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 10")]
        danteTelco10 = 92,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 11")]
        danteTelco11 = 93,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 12")]
        danteTelco12 = 94,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 13")]
        danteTelco13 = 95,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 14")]
        danteTelco14 = 96,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 15")]
        danteTelco15 = 97,
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("DANTE TELCO 16")]
        danteTelco16 = 98,

        /// <summary>
        /// streamer1 at 58 is the only streamer entry and carries the Core, Isdn and Fiber trio.
        /// </summary>
        [OxygenIgnore(Product.Core)]
        [OxygenIgnore(Product.Isdn)]
        [OxygenIgnore(Product.Fiber)]
        [Description("STREAMER 1")]
        streamer1 = 58,

        /// <summary>
        /// ALWAYS OFF and ALWAYS ON take 11 and 12, between line3 at 10 and mic2 at 13, and carry
        /// no product tags.
        /// </summary>
        [Description("ALWAYS OFF")]
        always_off = 11,

        [Description("ALWAYS ON")]
        always_on = 12,

        /// <summary>
        /// none is 41, not 0, so a GPOMode left at its default value is hook1. An empty choice has
        /// to be tested against none explicitly.
        /// </summary>
        [Description("NONE")]
        none = 41
    }

}
